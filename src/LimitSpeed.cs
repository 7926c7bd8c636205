using UnityEngine;

/// <summary>
/// Clamps linear speed to 18 units/s and, when the flag is set, angular speed to ±250 deg/s. This
/// runs in LateUpdate, after that frame's physics.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class LimitSpeed : MonoBehaviour {
    public bool limitAngularSpeed;

    private Rigidbody2D rBody;
    private float maxSpeed = 18.0f;
    private float maxAngularSpeed = 250.0f;



	// Use this for initialization
	void Start ()
    {
        rBody = GetComponent<Rigidbody2D>();
    }
	
	// Update is called once per frame
	void LateUpdate ()
    {
        CheckSpeed();
	}

    private void CheckSpeed()
    {
        if (rBody.velocity.magnitude > maxSpeed)
        {
            // Direction is kept and only the length is clamped.
            rBody.velocity = rBody.velocity.normalized * maxSpeed;
        }
        if (limitAngularSpeed)
        {
            if(rBody.angularVelocity > maxAngularSpeed)
            {
                rBody.angularVelocity = maxAngularSpeed;
            }
            else if (rBody.angularVelocity < -maxAngularSpeed)
            {
                rBody.angularVelocity = -maxAngularSpeed;
            }
        }
    }
}
