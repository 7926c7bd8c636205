using UnityEngine;

/// <summary>
/// Applies an upward force equal to gravity times mass each physics step while the game is running,
/// so the body floats. This assumes a gravityScale of 1.
/// </summary>
public class NoGravity : MonoBehaviour {

    Rigidbody2D rBody;
    // Use this for initialization
	void Start ()
    {
        rBody = GetComponent<Rigidbody2D>();
	}

    void FixedUpdate()
    {
        if (GameStateController.instance.gameState == GameStateController.GameStateStatus.RUNNING)
        {
            // Cancel out gravity
            rBody.AddForce(Physics2D.gravity * -1 * rBody.mass);
        }
    }
}
