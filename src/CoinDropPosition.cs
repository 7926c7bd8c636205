/*
 * Marks a coin spawn point; its sprite is removed at start, so only the transform is used.
 */
using UnityEngine;

public class CoinDropPosition : MonoBehaviour {

    void Start() {
        Destroy(GetComponent<SpriteRenderer>());
    }
}
