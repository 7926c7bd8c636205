/*
 * Inverts the gravity scale of bodies entering the trigger and restores it on exit. The static
 * list is shared by all zones, so a body overlapping two zones flips only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravityFlipZone : MonoBehaviour {
	static List<Rigidbody2D> flippedColliders = new List<Rigidbody2D>();
	void OnTriggerEnter2D(Collider2D col) {
		Rigidbody2D body = col.gameObject.GetComponent<Rigidbody2D>();
		if (body != null) {
			if (flippedColliders.Contains(body) == false) {
				body.gravityScale *= -1;
			}
			// Added even when already present, so each overlap is one entry. On exit one entry is
			// removed, and the flip back happens only once none remain.
			flippedColliders.Add(body);
		}
	}

	void OnTriggerExit2D(Collider2D col) {
		Rigidbody2D body = col.gameObject.GetComponent<Rigidbody2D>();
		if (body != null) {
			flippedColliders.Remove(body);
			if (flippedColliders.Contains(body) == false) {
				body.gravityScale *= -1;
			}
		}
	}
}
