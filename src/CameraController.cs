/*
 * Moves the camera in response to game events: level start, portal entry, player death and scene
 * loads. Each scene load picks NORMAL or INFINITE. In INFINITE, LateUpdate eases the camera's x
 * toward the ball every frame. The level-start and kill moves run as coroutines that ease position
 * and fieldOfView a little each frame. StopAllCameraLerps cancels all of them, and a single touch
 * clears the shared looping flag that KillCam checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour {
	public enum CameraState { NORMAL, INFINITE }

	/// <summary>
	/// INFINITE is set only when the last scene in the build settings loads; every other load sets
	/// NORMAL.
	/// </summary>
	CameraState cameraState;
	public float smoothness;
	public float cameraSizeMin;
	/// <summary>
	/// LevelStartCam indexes this array and cameraLevelFOV by scene build index, so both need an
	/// entry for every level index above 0 that gets loaded.
	/// </summary>
	public Vector3[] cameraLevelPositions;
	public float[] cameraLevelFOV;
	GameObject currentPortalObject;
	GameObject currentBallObject;
	Camera mainCamera;

	/// <summary>
	/// SmoothDamp velocity shared by both zoom coroutines and carried from one frame to the next.
	/// </summary>
	float fovVelocity = 0;
	/// <summary>
	/// Loop flag for KillCam; a touch or StopAllCameraLerps clears it to end that coroutine early.
	/// </summary>
	bool looping;
	float lerpXaxis;

    void Start() {
		mainCamera = GetComponent<Camera>();
	}

	void OnEnable() {

		PortalBehaviour.PortalEntered += OnPortalEntered;
		HazardBehaviour.PlayerKilled += OnPlayerKilled;
		TouchController.OnSingleTouchBegan += OnSingleTouchBegan;
		SceneManager.sceneLoaded += OnNewSceneLoaded;

	}

	void OnDisable() {

		PortalBehaviour.PortalEntered -= OnPortalEntered;
		HazardBehaviour.PlayerKilled -= OnPlayerKilled;
		TouchController.OnSingleTouchBegan -= OnSingleTouchBegan;
		SceneManager.sceneLoaded -= OnNewSceneLoaded;

	}

	void OnSingleTouchBegan(Vector3 touchPosition) {
		looping = false;
	}

	void OnNewSceneLoaded(Scene newScene, LoadSceneMode mode) {
		// The last scene in the build settings is the follow mode. Running lerps are cancelled and
		// the camera jumps to the ball's x before LateUpdate starts following.
		if (newScene.buildIndex == SceneManager.sceneCountInBuildSettings-1) {
			StopAllCameraLerps();
			if (GameStateController.instance.currentBallObject != null) {
				transform.position = new Vector3(GameStateController.instance.currentBallObject.transform.position.x, transform.position.y, -10);
			}
			cameraState = CameraState.INFINITE;
		} else {
			cameraState = CameraState.NORMAL;
		}

		// Build index 0 gets no level-start move. Other scenes cache the portal and the ball, then
		// ease the camera to that level's configured position and fov.
		if (newScene.buildIndex > 0) {
			currentPortalObject = GameObject.FindGameObjectWithTag("portal");
			currentBallObject = GameStateController.instance.currentBallObject;
			StartCoroutine(LevelStartCam(newScene.buildIndex));
		}
	}

	void OnPortalEntered() {
		StartCoroutine(KillCam(currentPortalObject));
	}

	/// <summary>
	/// Cancels any level-start or earlier kill lerp first, so this KillCam is the only coroutine
	/// moving the camera.
	/// </summary>
	void OnPlayerKilled(GameObject killer) {
		StopAllCameraLerps();
		StartCoroutine(KillCam(killer));
	}

	void LateUpdate() {
		if (cameraState == CameraState.INFINITE) {
			KeepBallInCameraView();
		} 
	}

	public void StopAllCameraLerps () {
		StopAllCoroutines();
		looping = false;
	}

	/// <summary>
	/// Lerp factor from the ball's viewport x. A ball in [0.1, 0.2] gives 0, so the camera stays
	/// put. (0.2, 0.4] snaps to the ball, (0.4, 0.5] moves 30% of the gap, and anything else moves
	/// half. Example: ball at viewport 0.45, camera x 10, ball x 14 gives camera x 11.2.
	/// </summary>
	void KeepBallInCameraView() {
		if (currentBallObject != null) {
			Vector3 ballPos = mainCamera.WorldToViewportPoint(currentBallObject.transform.position);
			if (ballPos.x >= 0.1f && ballPos.x <= 0.2F) {
				lerpXaxis = 0;
			} else if (ballPos.x >= 0.15f && ballPos.x <= 0.4f) {
				lerpXaxis = 1;
			} else if (ballPos.x >= 0.1f && ballPos.x <= 0.5F) {
				lerpXaxis = 0.3F;
			} else {
				lerpXaxis = 0.5f;
			}
			transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, -10), new Vector3(currentBallObject.transform.position.x, transform.position.y, -10), lerpXaxis);
		}
	}

	/// <summary>
	/// Each frame, pans toward the target's x and y by smoothness while zooming fieldOfView toward
	/// cameraSizeMin. It ends when the target is gone, when looping is cleared, or when fov is
	/// within 1 of the minimum and camera x is within 0.02 of the target.
	/// </summary>
	IEnumerator KillCam(GameObject killer) {
		looping = true;
		while (looping) {
			if (killer != null) {
				transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, -10), new Vector3(killer.transform.position.x, killer.transform.position.y, -10), smoothness);
			} else {
				break;
			}

			mainCamera.fieldOfView = Mathf.SmoothDamp(mainCamera.fieldOfView, cameraSizeMin, ref fovVelocity, 1f);
			if (mainCamera.fieldOfView <= cameraSizeMin + 1) {
				if (transform.position.x + 0.02f >= killer.transform.position.x) {
					if (transform.position.x - 0.02f <= killer.transform.position.x) {
						looping = false;
					}
				}
			}

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Eases toward this level's position and fov. It stops once y is within 0.01 and fov within
	/// 0.01 of their targets, or when no ball is cached. This local looping hides the field, so
	/// touches do not end it; only StopAllCoroutines does.
	/// </summary>
	IEnumerator LevelStartCam(int newLevelIndex) {
		bool looping = true;
		Vector3 cameraDestination = cameraLevelPositions[newLevelIndex];
		while (looping) {
			if (currentBallObject != null) {
				transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, -10), new Vector3(cameraDestination.x, cameraDestination.y, -10), smoothness);
				if (transform.position.y + 0.01f >= cameraDestination.y) {
					if (transform.position.y - 0.01f <= cameraDestination.y) {
						if (mainCamera.fieldOfView > cameraLevelFOV[newLevelIndex] - 0.01f && mainCamera.fieldOfView < cameraLevelFOV[newLevelIndex] + 0.01f) {
							looping = false;
						}
					}
				}
				mainCamera.fieldOfView = Mathf.SmoothDamp(mainCamera.fieldOfView, cameraLevelFOV[newLevelIndex], ref fovVelocity, 0.2f);
			} else {
				looping = false;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Jitters within ±1 of the starting position and picks a new random point whenever y comes
	/// within 0.01 of the current one. After shakeTime seconds it restores the start position.
	/// </summary>
	IEnumerator CameraShake(float shakeTime) {
		float timer = 0;
		Vector3 originalPosition = transform.position;
		Vector3 cameraDestination = new Vector3(originalPosition.x + Random.Range(-1f, 1f), originalPosition.y + Random.Range(-1f, 1f), originalPosition.z + Random.Range(-1f, 1f));
		while (timer < shakeTime) {
			transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, -10), new Vector3(cameraDestination.x, cameraDestination.y, -10), smoothness);
			if (transform.position.y + 0.01f >= cameraDestination.y) {
				if (transform.position.y - 0.01f <= cameraDestination.y) {
					cameraDestination = new Vector3(originalPosition.x + Random.Range(-1f, 1f), originalPosition.y + Random.Range(-1f, 1f), originalPosition.z + Random.Range(-1f, 1f));
				}
			}
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		transform.position = originalPosition;
	}

}
