/*
 * Raises CoinPicked with the coin's position when a Player-tagged collider enters its trigger,
 * then destroys the coin's parent object.
 */
using UnityEngine;

public class CoinBehaviour : MonoBehaviour {

    public delegate void CoinDelegate(Vector3 position);
    public static event CoinDelegate CoinPicked;
    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag == "Player") {
            if (CoinPicked != null) {
                CoinPicked(transform.position);
            }
            Destroy(transform.parent.gameObject);
        }
    }

}
