/*
 * Kills the player on contact by bursting its particles, destroying it, raising PlayerKilled and
 * playing the death sound. Props that touch a hazard are glued to it with a FixedJoint2D.
 */
using UnityEngine;

public class HazardBehaviour : MonoBehaviour {
	public delegate void HazardAction(GameObject killer);
	public static event HazardAction PlayerKilled;

	/// <summary>
	/// Destroys the current ball only when PlayerKilled has a subscriber.
	/// </summary>
	public static void KillPlayer(GameObject killer) {
		if (PlayerKilled != null) {
			Destroy(GameStateController.instance.currentBallObject);
			PlayerKilled(killer);
		}
	}

	private void OnCollisionEnter2D(Collision2D col) {
		if (col.gameObject.tag == "Player") {
			BurstChildParticles(col.gameObject);
			Destroy(col.gameObject);
			if (PlayerKilled != null) {
				PlayerKilled(this.gameObject);
			}
			FindObjectOfType<AudioController>().PlayDeathSound();
		}
		else if (col.gameObject.tag == "Prop") {
			// Props parented to this hazard are not glued.
			if (col.transform.parent != this.transform) {
				FixedJoint2D joint = col.gameObject.AddComponent<FixedJoint2D>();
				joint.connectedBody = this.GetComponent<Rigidbody2D>();
				joint.enableCollision = false;
			}
		}
	}

	/// <summary>
	/// Particle systems are detached so they outlive the destroyed player. Each emits 10 particles
	/// and is removed after 5 seconds.
	/// </summary>
	void BurstChildParticles(GameObject obj) {
		ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in particles) {
			p.transform.SetParent(null);
			p.Emit(10);
			Destroy(p.gameObject, 5.0f);
		}
	}
}
