/*
 * Each frame copies the current ball's x onto this object, keeping its own y and z; without a ball
 * it stays.
 */
using UnityEngine;

public class FollowBall : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        if (GameStateController.instance.currentBallObject != null)
        {
            transform.position = new Vector3(GameStateController.instance.currentBallObject.transform.position.x, transform.position.y, transform.position.z);
        }
    }
}
