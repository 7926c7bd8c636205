/*
 * Plays a bounce sound when the prop collides. The volume is the prop's speed, capped at 0.6, and
 * every sound is muted for the first 0.5 s after Start. A new contact within 0.1 s of the last one
 * sounds only if it hits a different collider. OnCollisionStay2D keeps resetting the timer, so a
 * resting prop stays quiet. A static counter, shared by all props, tracks sounds started in the
 * last 0.1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropAudio : MonoBehaviour {

    public static int audioCount = 0;

    public AudioClip bounceSound;

    /// <summary>
    /// Seconds since the last contact; it stops growing once it passes the threshold.
    /// </summary>
    private float collisionTimer = 0;
    private AudioController audioController;

    private float bounceVolume = .1f;
    private float bounceVolumeMax = .6f;
    private float bounceTreshold = .1f;

    private Collider2D lastCollider = null;
    private Rigidbody2D rBody;
    AudioSource bounceSource;
    private bool muteAll = true;

    // Use this for initialization
    void Start () {
        rBody = GetComponent<Rigidbody2D> ();

        audioController = FindObjectOfType<AudioController> ();

        if (bounceSound == null) {
            // Falls back to the controller's default clip, so an AudioController is needed in the
            // scene.
            bounceSound = audioController.defaultBounce;
        }

        StartCoroutine (UnMute ());
    }

    private void Update () {
        // Capping the timer keeps it from growing without limit.
        if (collisionTimer < bounceTreshold) {
            collisionTimer += Time.deltaTime;
        }
    }

    private IEnumerator UnMute () {
        yield return new WaitForSeconds (.5f);
        muteAll = false;
    }

    private void OnCollisionEnter2D (Collision2D other) {

        // Example: a prop hits the floor, then hits it again 0.05 s later, and that second hit is
        // silent; hitting a wall 0.05 s later would still play.
        if (collisionTimer > bounceTreshold) {
            PlayBounceSound ();
        } else {
            if (lastCollider != other.collider) {
                PlayBounceSound ();
            }
        }

        lastCollider = other.collider;
        collisionTimer = 0;
    }

    private void PlayBounceSound () {
        if (transform != null && audioController != null) {
            bounceSource = audioController.CreateAudioSourceObject (transform, 2f);
            bounceSource.clip = bounceSound;
            // Sounds from the first 0.5 s are still created, just muted.
            bounceSource.mute = muteAll;
            // Volume equals speed: a speed of 0.3 gives volume 0.3, and a speed of 5 is capped to
            // 0.6.
            bounceVolume = rBody.velocity.magnitude;
            if (bounceVolume > bounceVolumeMax) {
                bounceVolume = bounceVolumeMax;
            }
            bounceSource.volume = bounceVolume;
            bounceSource.Play ();
            // Counted on the audio controller, so the count goes down even if this prop is
            // destroyed within the 0.1 seconds.
            audioController.StartCoroutine (CountSimultaneousAudios());
        }
    }

    private void OnCollisionStay2D (Collision2D other) {
        // Continuous contact holds the timer at 0, so rolling or resting makes no repeated
        // bounces.
        collisionTimer = 0;
    }

    private IEnumerator CountSimultaneousAudios() {
        audioCount++;
        yield return new WaitForSeconds (.1f);
        audioCount--;
    }
}
