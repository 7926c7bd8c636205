/*
 * Ties the sibling pieces under one parent together: they ignore collisions with each other, and
 * any piece touching a Hazard-tagged collider or a portal-tagged trigger destroys the whole
 * parent.
 */
using UnityEngine;

public class ChainReactionBehaviour : MonoBehaviour {

    void Start() {
        // Runs on each sibling, so every child under the parent needs a Collider2D.
        foreach(Transform child in transform.parent) {
            if (child != transform) {
                Physics2D.IgnoreCollision(child.GetComponent<Collider2D>(), GetComponent<Collider2D>());
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col) {
        if(col.gameObject.tag == "Hazard") {
            DestroyCharacter();
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "portal") {
            DestroyCharacter();
        }
    }

    void DestroyCharacter() {
        Destroy(transform.parent.gameObject, 0.01f);
    }
}
