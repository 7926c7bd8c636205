/*
 * Cuts a rigidbody's gravity scale a thousandfold while it overlaps any zone, and restores it when
 * it leaves the last zone. A static list shared by all zones tracks the overlaps.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoGravityZone : MonoBehaviour {

    private static List<Rigidbody2D> flippedColliders = new List<Rigidbody2D> ();

    private void OnTriggerEnter2D (Collider2D col) {
        Rigidbody2D rBody = col.gameObject.GetComponent<Rigidbody2D> ();
        if (rBody != null) {
            if (!flippedColliders.Contains (rBody)) {
                rBody.gravityScale *= .001f;
            }
            // Added even when already present, so each overlapping zone holds one entry and
            // gravity is restored only after the last exit.
            flippedColliders.Add (rBody);
        }
    }

    private void OnTriggerExit2D (Collider2D col) {
        Rigidbody2D rBody = col.gameObject.GetComponent<Rigidbody2D> ();
        if (rBody != null) {
            flippedColliders.Remove (rBody);
            if (!flippedColliders.Contains (rBody)) {
                rBody.gravityScale *= 1000f;
                }

        }
    }
}
