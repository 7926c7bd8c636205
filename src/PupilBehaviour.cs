/*
 * Keeps the pupil within maxDistance of parentTransform each frame by pulling it back along the
 * same direction; for example, a pupil 0.1 away is moved to 0.06.
 */
using UnityEngine;

public class PupilBehaviour : MonoBehaviour {

    public Transform parentTransform;
    public float maxDistance = .06f;

    private Vector3 dirVec = Vector3.zero;

    void Update () {
        dirVec = transform.position - parentTransform.position;
        if (dirVec.magnitude > maxDistance) {
            transform.position = (parentTransform.position + (dirVec.normalized * maxDistance));
        }
    }
}
