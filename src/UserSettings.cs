/*
 * Player options stored in the save file; both are false by default.
 */
using UnityEngine;

[System.Serializable]
public class UserSettings {
    public bool cameraMode;
    public bool powerSavingMode;
}
