/*
 * While the game state is RUNNING, pushes the rocket along its local up axis and turns on the
 * booster particles and sound. In any other state it turns both off.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RocketBehaviour : MonoBehaviour {

    Rigidbody2D rBody;
    AudioSource boosterAudio;

    bool audioPlaying;

    public ParticleSystem boosterParticles;
    ParticleSystem.EmissionModule mainEmission;

	// Use this for initialization
	void Start () {
		rBody = GetComponent<Rigidbody2D> ();
        boosterAudio = GetComponent<AudioSource> ();
        mainEmission = boosterParticles.emission;
	}
	
	void FixedUpdate () {
        if (GameStateController.instance.gameState == GameStateController.GameStateStatus.RUNNING) {
            // The force is twice the rocket's weight under 9.81 gravity, so pointing straight up
            // it more than cancels that gravity.
            rBody.AddForce (new Vector2 (transform.up.x, transform.up.y) * 9.81f * 2f * rBody.mass);
            mainEmission.enabled = true;
            // The flag makes the sound start and stop only on a state change, not on every physics
            // step.
            if (!audioPlaying) {
                audioPlaying = true;
                boosterAudio.Play ();
            }
        } else {
            mainEmission.enabled = false;
            if (audioPlaying) {
                audioPlaying = false;
                boosterAudio.Stop ();
            }
        }
    }
}
