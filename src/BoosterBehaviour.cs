using UnityEngine;

public class BoosterBehaviour : MonoBehaviour
{
    //Cache rigidbody component of the booster game object
    Rigidbody2D rBody;

	// Initialization
	void Start ()
    {
        rBody = GetComponent<Rigidbody2D>();
    }
	
	// Triggered as physics update
	void FixedUpdate ()
    {
        //If game state is running, add force equal to g*2 times the mass, directed towards the right of the booster
        if(GameStateController.instance.gameState == GameStateController.GameStateStatus.RUNNING)
            rBody.AddForce(new Vector2(transform.right.x, transform.right.y) * 9.81f * 2f * rBody.mass);
	}
}
