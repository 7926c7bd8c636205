/*
 * While the game runs, adds an upward force of twice the body's weight, so at gravity scale 1
 * gravity is reversed.
 */
using UnityEngine;

public class UpsideDownGravity : MonoBehaviour {

    private Rigidbody2D rBody;

	// Use this for initialization
	void Start ()
    {
        rBody = GetComponent<Rigidbody2D>();
	}

    void FixedUpdate ()
    {
        if (GameStateController.instance.gameState == GameStateController.GameStateStatus.RUNNING)
        {
            rBody.AddForce(Physics2D.gravity * -2f * rBody.mass);
        }
    }
}
