using UnityEngine;

public class SpawnPointBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The sprite only marks the spot in the editor and is removed when play starts.
        Destroy (GetComponent<SpriteRenderer> ());
	}
}
