/*
 * Deactivates the object when a 2D collision is registered within its first few frames after
 * enabling; OnDisable clears the counters so every re-enable repeats that check.
 */
using UnityEngine;

public class EndlessPropBehaviour : MonoBehaviour {

    private bool firstFrameDone;
    private bool collided;
    private int frame;

    void Awake()
    {
       
    }

     private void OnDisable()
    {
        frame = 0;
        firstFrameDone = false;
        collided = false;
    }

    void LateUpdate()
    {
        if (!firstFrameDone)
        {
            if (collided)
        {
            gameObject.SetActive(false);
            return;
        }
        // The flag is set on the third LateUpdate pass (frame 0, 1, then 2), so later collisions
        // are ignored.
        if(frame >= 2)
            {
                firstFrameDone = true;
            }

        frame++;
        }

    }

    void OnCollisionEnter2D(Collision2D col)
    {
        collided = true;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
    }

    void setVisibility(bool visible)
    {
        
        Renderer[] rends = GetComponentsInChildren<Renderer>();
        
        foreach(Renderer rend in rends)
        {
            rend.enabled = visible;
        }
        
    }
}
