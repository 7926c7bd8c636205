/*
 * Best score and percentage for one level, overall and per character index.
 */
using UnityEngine;

[System.Serializable]
public class LevelSaveData {

    public float highestPercentage;
    public int highestScore;
    public float[] percentagePerCharacterIndex;
    public int[] scorePerCharacterIndex;

}
