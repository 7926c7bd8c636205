/*
 * Pairs two gates and moves an object that enters one to the position of its partner. Before
 * moving it, the gate records the object in the partner's teleportedObjects list, so arriving
 * there does not send it back. The entry is cleared when the object leaves the partner's trigger.
 * Objects whose name contains "Brush" are destroyed instead of moved. If the entering object has a
 * ChainReactionBehaviour, every object with that component in the scene is moved to the partner.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortalGateBehaviour : MonoBehaviour {

    /// <summary>
    /// Partner gate; both gates use it, so each pair is set up in the inspector.
    /// </summary>
    public PortalGateBehaviour portalPair;

    private List<ParticleSystem> portalParticles = new List<ParticleSystem> ();
    private List<GameObject> teleportedObjects = new List<GameObject> ();

    AudioController audioController;

    // Use this for initialization
    void Start () {
        foreach (Transform t in transform) {
            ParticleSystem ps = t.GetComponent<ParticleSystem> ();
            if (ps != null) {
                portalParticles.Add (ps);
            }
        }
        audioController = FindObjectOfType<AudioController> ();
    }

    private void OnTriggerEnter2D (Collider2D col) {
        // The sound plays on every trigger entry, including brushes and objects that have just
        // arrived.
        if (audioController != null) {
            audioController.PlayTeleportSound ();
        }

        if (col.name.Contains ("Brush")) {
            BurstAllParticles ();
            Destroy (col.gameObject);
            return;
        }

        // Objects that just arrived through the partner skip this, which stops them bouncing back.
        if (!teleportedObjects.Contains (col.gameObject)) {
            BurstAllParticles ();
            portalPair.BurstAllParticles ();
            if (col.GetComponent<ChainReactionBehaviour> () != null) {
                // All chain reactors are moved, not only the one that touched the gate, and all
                // land on the partner's position.
                ChainReactionBehaviour[] reactionObjects = FindObjectsOfType<ChainReactionBehaviour> ();
                foreach (ChainReactionBehaviour chainReactor in reactionObjects) {
                    Teleport (chainReactor.gameObject);
                }
            } else {
                Teleport (col.gameObject);
            }
        }
    }

    private void OnTriggerExit2D (Collider2D collision) {
        if (teleportedObjects.Contains (collision.gameObject)) {
            teleportedObjects.Remove (collision.gameObject);
        }
    }

    public void BurstAllParticles () {
        foreach (ParticleSystem ps in portalParticles) {
            ps.Emit (5);
        }
    }

    void Teleport (GameObject goToTeleport) {
        // Marking the object on the partner first makes the partner ignore its arrival.
        portalPair.teleportedObjects.Add (goToTeleport);
        goToTeleport.transform.position = portalPair.transform.position;
    }
}
