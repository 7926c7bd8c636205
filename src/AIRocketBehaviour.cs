/*
 * Flies the rocket while the game state is RUNNING: each physics step it pushes along its own up
 * axis, turns on the main booster particles, starts the booster sound once, and fires one side
 * booster to level itself. CheckRotation compares the world heights of the two booster objects and
 * calls the matching Use method, which applies a sideways force at that booster and shows only its
 * particles. In any other state the main particles and sound are switched off.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AIRocketBehaviour : MonoBehaviour
{
    Rigidbody2D rBody;
    AudioSource boosterAudio;
    /// <summary>
    /// Lets Play and Stop run only when the state changes, rather than restarting the clip every
    /// physics step.
    /// </summary>
    bool audioPlaying;
    public ParticleSystem boosterParticles;
    public GameObject leftBooster;
    public GameObject rightBooster;
    ParticleSystem.EmissionModule mainEmission;
    ParticleSystem.EmissionModule leftEmission;
    ParticleSystem.EmissionModule rightEmission;

    void Start()
    {
        rBody = GetComponent<Rigidbody2D>();
        boosterAudio = GetComponent<AudioSource>();
        // Main rocket's booster partice emission module
        mainEmission = boosterParticles.emission;
        // Left booster partice emission module
        leftEmission = leftBooster.GetComponentInChildren<ParticleSystem>().emission;
        // Right booster partice emission module
        rightEmission = rightBooster.GetComponentInChildren<ParticleSystem>().emission;
    }

    void FixedUpdate() // Thrust to steer
    {
        if (GameStateController.instance.gameState == GameStateController.GameStateStatus.RUNNING)
        {
            // Force is 0.6 × 9.81 × mass, so the acceleration is 0.6 g whatever the mass; a mass
            // of 2 gets about 11.8.
            rBody.AddForce(new Vector2(transform.up.x, transform.up.y) * 9.81f * 0.6f * rBody.mass);
            mainEmission.enabled = true;
            if (!audioPlaying)
            {
                audioPlaying = true;
                boosterAudio.Play();
            }
            CheckRotation();
        }
        else
        {
            mainEmission.enabled = false;
            if (audioPlaying)
            {
                audioPlaying = false;
                boosterAudio.Stop();
            }
        }
    }

    void CheckRotation()
    {
        if (leftBooster.transform.position.y > rightBooster.transform.position.y)
        {
            // Rotate clockwise
            UseRightBooster();
        }
        else
        {
            // Rotate counter clockwise
            UseLeftBooster();
        }
    }

    void UseLeftBooster()
    {
        rBody.AddForceAtPosition(new Vector2(transform.right.x, transform.right.y) * 9.81f * 0.5f * rBody.mass, leftBooster.transform.position);
        leftEmission.enabled = true;
        rightEmission.enabled = false;
    }

    void UseRightBooster()
    {
        rBody.AddForceAtPosition(new Vector2(transform.right.x, transform.right.y) * -9.81f * 0.5f * rBody.mass, rightBooster.transform.position);
        leftEmission.enabled = false;
        rightEmission.enabled = true;
    }
}
