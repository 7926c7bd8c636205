using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class BallAudio : MonoBehaviour
{
    //Audio controller singleton instance
    AudioController audioController;
    //This is the cache clip that is used when the ball has other sound defined in ballmanager for bounce sound
    public AudioClip bounceSound;
    //This is the cache clip that is used when the ball has other sound defined in ballmanager for rolling sound
    public AudioClip rollSound;
    //This is the audio source object instance that is instantiated for each bounce sound
    AudioSource bounceSource;
    //This is the audio source object instance that is instantiated for the roll sound
    AudioSource rollSource;
    //This is the cached rigidbody component from the ball game object
    Rigidbody2D rBody;
    //This is the volume for the rolling sound, instanced
    float rollVolume = 0.5f;
    //This is the volume for the bounce sound, instanced
    float bounceVolume = 1f;
    //This is the treeshold limiting the quick repetition of bounce sound
    public float bounceTreshold = 0.02f;
    //This is the timer that starts when the ball bounces and does not play the sound again until it ticks its way up to the treshold
    float collisionTimer;
    //Bool telling is the ball rolling on over collisions or not
    bool rolling;
    
    //This is the max volume for the bounce sound
    public float bounceVolumeMax;
    //This is the max volume for the roll sound
    public float rollVolumeMax;

    //Cache components, and instantiate roll source
    void Start()
    {
        //Cache components
        rBody = GetComponent<Rigidbody2D>();

        //Find the singleton instance of AudioController
        audioController = FindObjectOfType<AudioController>();

        //Create the audio source component to the roll source object
        rollSource = audioController.CreateAudioSourceObject(transform);
        // Looping keeps the roll sound running; the volume is what is changed while the ball rolls
        // or stops.
        rollSource.loop = true; //Set loop as true so we wont need to play it over and over
        //If other sounds are not defined in the ball result, set them from the default defined at AudioController
        if (bounceSound == null)
        {
            // Defaults are read from AudioController only when a ball has no clip of its own set.
            bounceSound = audioController.defaultBounce;
        }
        if (rollSound == null)
        {
            rollSound = audioController.defaultRoll;
        }
        //Set the source clip for the roll sound
        rollSource.clip = rollSound;
    }

    private void Update()
    {
        //Tick the timer as seconds
        if (collisionTimer < bounceTreshold)
            collisionTimer += Time.deltaTime;

        // Roll volume is speed divided by 5 and capped at rollVolumeMax. For example, a speed of 2
        // gives 0.4 when the cap is above that.
        if (rolling)
        {
            //Rolling volume will be created by taking the balls velocity and restricting it with a max as ratio
            rollVolume = (rBody.velocity.magnitude / 5f);
            if (rollVolume > rollVolumeMax)
                rollVolume = rollVolumeMax;

            rollSource.volume = rollVolume;
        }
        else
        {
            // After contact ends, the volume fades by one unit per second. It may go slightly
            // below zero, and the source keeps playing.
            if(rollSource.volume > 0)
                rollSource.volume -= Time.deltaTime;
        }
        
    }
    
    void PlayBounceSound()
    {
        //Create a audio source object with the opportunity to destroy it in two seconds (object lifespan is the same as clip but we cant have a audio source objects hanging around)
        bounceSource = audioController.CreateAudioSourceObject(transform, 2f);
        bounceSource.clip = bounceSound;
        //Calculate volume as ratio of velocity, restrict it by the max
        bounceVolume = (rBody.velocity.magnitude / 10f);
        if (bounceVolume > bounceVolumeMax)
            bounceVolume = bounceVolumeMax;
        bounceSource.volume = bounceVolume;

        bounceSource.Play();
    }

    //Play the bounce sound and start roll sound
    private void OnCollisionEnter2D(Collision2D other)
    {
        // Only contacts after at least bounceTreshold seconds without a collision play a bounce.
        // Both enter and stay events reset the timer, so a ball resting on a surface does not
        // bounce again.
        if(collisionTimer > bounceTreshold)
        {
            PlayBounceSound();
        }
        rollSource.Play();
        collisionTimer = 0f;
        rolling = true;
    }

    private void OnCollisionStay2D(Collision2D other)
    {
        if(!rollSource.isPlaying)
        {
            rollSource.Play();
        }
        collisionTimer = 0f;
    }

    //Stop rolling, the roll sound fades out
    private void OnCollisionExit2D(Collision2D other)
    {
        rolling = false;
    }
}
