/*
 * Acts as an exit portal. When a Player-tagged object enters, it raises the static PortalEntered
 * event, bursts its child particle systems and destroys the player after 0.05 s. A Prop-tagged
 * object gets the burst, a sound and destruction after 0.1 s.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortalBehaviour : MonoBehaviour {

    public delegate void PortalAction ();
    public static event PortalAction PortalEntered;

    private List<ParticleSystem> portalParticles = new List<ParticleSystem> ();

    // Use this for initialization
    void Start () {
        // Only direct children are searched for particle systems.
        foreach (Transform t in transform) {
           ParticleSystem ps = t.GetComponent<ParticleSystem> ();
            if (ps != null) {
                portalParticles.Add (ps);
            }
        }
    }

    private void OnTriggerEnter2D (Collider2D col) {
        if (col.gameObject.tag == "Player") {
            if (PortalEntered != null) {
                PortalEntered ();
            }
            // Untagging stops another contact from raising the event again during the 0.05 s
            // delay.
            col.gameObject.tag = "Untagged";
            BurstAllParticles ();
            Destroy (col.gameObject, 0.05f);

        } else if (col.gameObject.tag == "Prop") {
            BurstAllParticles ();
            Destroy (col.gameObject, 0.1f);
            FindObjectOfType<AudioController> ().PlayPortalEnterSoundForProp ();
        }
    }

    private void BurstAllParticles () {
        foreach (ParticleSystem ps in portalParticles) {
            ps.Emit (10);
        }
    }
}
