/*
 * Root record written to the save file: owned characters, coins, per-level results and settings.
 */
using UnityEngine;

[System.Serializable]
public class SaveableData {

    public bool[] ownedCharacters;
    public int coins;
    public LevelSaveData[] levels;
    public UserSettings settings;
}
