/*
 * Holds one SaveableData in memory and stores it as JSON in
 * persistentDataPath/SavedData/data.edgdata. On Awake it loads that file; if the file is missing
 * or fails to parse, it builds and writes a default save. Other code reads and changes single
 * fields through the static ReadSaveData and UpdateSaveData, naming each field by a string.
 * Changes stay in memory until RequestSave writes them. The static methods go through the first
 * instance to run Awake, so they need that instance to exist.
 */
using System.IO;
using UnityEngine;

public class SaveLoadUtility : MonoBehaviour {

    /// <summary>
    /// The first instance to reach Awake; later instances still load but are never reached through
    /// the static methods.
    /// </summary>
    static SaveLoadUtility instance;
    /// <summary>
    /// Length of each level's per-character arrays and bound of the owned-characters loop.
    /// </summary>
    private int characterCount = 100;

    public SaveableData dataToSave;

    string defaultFileName = "data", fileToDelete, saveFolderName = "/SavedData/";
    private string fileToLoad;

    /// <summary>
    /// Coins given in a new default save.
    /// </summary>
    int defaultCoinAmount = 80;

    void Awake() {
        if (instance == null) {
            instance = this;
        }

        Load (defaultFileName);
    }

    public static void RequestSave() {
        instance.Save (instance.defaultFileName);
    }

    private void Save (string filename) {
        if (dataToSave != null) {

            if (!Directory.Exists (Application.persistentDataPath + saveFolderName)) {
                Directory.CreateDirectory (Application.persistentDataPath + saveFolderName);
            }

            string json = JsonUtility.ToJson (dataToSave);
            // With the default name, the path is persistentDataPath + "/SavedData/data.edgdata",
            // and the file is overwritten each time.
            File.WriteAllText (Application.persistentDataPath + saveFolderName + filename + ".edgdata", json);
            Debug.Log ("Saving done");
            // Reads the file straight back to check it.
            ValidateSavedFileIntegrity();
        }
    }

    private void Load (string filename) {
        if (File.Exists (Application.persistentDataPath + saveFolderName + filename + ".edgdata")) {
            string json = File.ReadAllText (Application.persistentDataPath + saveFolderName + filename + ".edgdata");
            try {
                // JsonUtility signals malformed JSON with ArgumentException, which leads to
                // deleting the file and starting over with defaults.
                dataToSave = JsonUtility.FromJson<SaveableData> (json);
            } catch (System.ArgumentException e) {
                Debug.Log ("Exception when trying to read savedata: " + e.Message);
                File.Delete (Application.persistentDataPath + saveFolderName + filename + ".edgdata");
                CreateDefaultSaveFile ();
            }
            Debug.Log ("Loading done from path: " + Application.persistentDataPath + saveFolderName + filename + ".edgdata");
        } else {
            Debug.Log ("No file called '" + filename + "' exist to load");
            CreateDefaultSaveFile ();
        }
    }

    void DeleteSaveFile () {
        if (File.Exists (Application.persistentDataPath + saveFolderName + defaultFileName + ".edgdata")) {
            File.Delete (Application.persistentDataPath + saveFolderName + defaultFileName + ".edgdata");
        }
    }

    /// <summary>
    /// Builds 100 levels with zeroed results and characterCount-length arrays, owns the first three
    /// characters, sets 80 coins and turns both settings off.
    /// </summary>
    void CreateDefaultSaveFile() {
        Debug.Log ("Creating a default savefile");
        dataToSave = new SaveableData ();
        dataToSave.coins = defaultCoinAmount;
        dataToSave.levels = new LevelSaveData[100];

        for(int i = 0; i < dataToSave.levels.Length; i++) {
            dataToSave.levels [i] = new LevelSaveData ();
            dataToSave.levels [i].highestPercentage = 0;
            dataToSave.levels [i].highestScore = 0;
            dataToSave.levels [i].percentagePerCharacterIndex = new float[characterCount];
            dataToSave.levels [i].scorePerCharacterIndex = new int[characterCount];
        }

        dataToSave.ownedCharacters = new bool[100];
        for(int i = 0; i < characterCount; i++) {
            // Indices 0, 1 and 2 are owned from the start.
            if (i < 3) {
                dataToSave.ownedCharacters [i] = true;//starting characters are unlocked/owned
            }else {
                dataToSave.ownedCharacters [i] = false;
            }    
        }

        dataToSave.settings = new UserSettings ();
        dataToSave.settings.cameraMode = false;
        dataToSave.settings.powerSavingMode = false;

        // Saving then loading back makes the in-memory data the copy read from disk.
        Save (defaultFileName);
        Load (defaultFileName);
    }

    void ValidateSavedFileIntegrity() {
        // A mismatch is only logged; the data and the file are left as they are.
        if (File.ReadAllText (Application.persistentDataPath + saveFolderName + defaultFileName + ".edgdata") != JsonUtility.ToJson (dataToSave)) {
            Debug.Log ("Saved file does not match the saved data");
        }
    }

    /// <summary>
    /// Returns a boxed value that callers cast, for example (int) for "coins". An unknown name
    /// returns null, and levelIndex is used only for the per-level fields.
    /// </summary>
    public static object ReadSaveData(string datafield, int levelIndex) {
        return instance.ReadSavedData (datafield, levelIndex);
    }

    public static void UpdateSaveData (string datafield, int levelIndex, object value) {
        instance.UpdateSavedData (datafield, levelIndex, value);
    }

    object ReadSavedData(string datafield, int levelIndex) {
        if (datafield == "ownedCharacters") {
            return dataToSave.ownedCharacters;
        }

        if (datafield == "coins") {
            return dataToSave.coins;
        }

        if (datafield == "levelSaveData") {
            // This is the live array, so changing its elements changes the in-memory save without
            // UpdateSaveData.
            return dataToSave.levels;//returns array containing all LevelSaveData
        }

        if (datafield == "highestPercentage") {
            return dataToSave.levels [levelIndex].highestPercentage;
        }

        if (datafield == "highestScore") {
            return dataToSave.levels [levelIndex].highestScore;
        }

        if (datafield == "scorePerCharacterIndex") {
            return dataToSave.levels [levelIndex].scorePerCharacterIndex;
        }

        if (datafield == "percentagePerCharacterIndex") {
            return dataToSave.levels [levelIndex].percentagePerCharacterIndex;
        }

        if (datafield == "cameraMode") {
            return dataToSave.settings.cameraMode;
        }
        if (datafield == "powerSavingMode") {
            return dataToSave.settings.powerSavingMode;
        }
        return null;
    }

    /// <summary>
    /// The value must be boxed as the field's exact type, such as int for "coins"; any other type
    /// throws InvalidCastException. "levelSaveData" cannot be written here and falls to the
    /// unknown-field branch.
    /// </summary>
    void UpdateSavedData(string datafield, int levelIndex, object value) {
        Debug.Log ("Updating saved data");

        if (datafield == "ownedCharacters") {
            dataToSave.ownedCharacters = (bool[])value;
        } else if (datafield == "coins") {
            dataToSave.coins = (int)value;
        } else if (datafield == "highestPercentage") {
            dataToSave.levels [levelIndex].highestPercentage = (float)value;
        } else if (datafield == "highestScore") {
            dataToSave.levels [levelIndex].highestScore = (int)value;
        } else if (datafield == "scorePerCharacterIndex") {
            dataToSave.levels [levelIndex].scorePerCharacterIndex = (int[])value;
        } else if (datafield == "percentagePerCharacterIndex") {
            dataToSave.levels [levelIndex].percentagePerCharacterIndex = (float[])value;
        } else if (datafield == "cameraMode") {
            dataToSave.settings.cameraMode = (bool)value;
        } else if (datafield == "powerSavingMode") {
            dataToSave.settings.powerSavingMode = (bool)value;
        } else {
            Debug.Log ("datafield not valid, UpdateSavedData");
        }
    }
}
