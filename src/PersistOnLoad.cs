/*
 * Tags its object "persistent" and keeps it alive across scene loads.
 */
using UnityEngine;

public class PersistOnLoad : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        this.gameObject.tag = "persistent";
        GameObject.DontDestroyOnLoad (this.gameObject);
    }
}
