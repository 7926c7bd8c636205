/*
 * Tints a character's list image black while the saved ownership array marks its characterIndex as
 * unowned, and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CharacterListItem : MonoBehaviour {
    public string charName;
    public int characterIndex;
    public float eurPrice;
    public int coinPrice;
    public bool locked;

    Image charImage;

    void Start() {
        charImage = GetComponent<Image>();

        CheckLockStatus();
    }

    /// <summary>
    /// Public so purchases can re-tint items; stores the inverse of the saved entry at
    /// characterIndex in locked.
    /// </summary>
    public void CheckLockStatus() {
        bool[] ownedCharacterArray = (bool[])SaveLoadUtility.ReadSaveData("ownedCharacters", -1);
        locked = !ownedCharacterArray[characterIndex];

        if (locked) {
            charImage.color = Color.black;
        } else {
            charImage.color = Color.white;
        }
    }
}
