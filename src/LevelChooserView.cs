/*
 * Reports a chosen level, from a paged button grid or a direct call, and back clicks, as static
 * events.
 */
using UnityEngine;

public class LevelChooserView : MonoBehaviour
{
    public delegate void LevelChooseAction(int level);

    public delegate void BackButtonAction();

    public static event BackButtonAction BackButtonClicked;
    public static event LevelChooseAction LevelChooseClicked;

    public void LevelChooseUIClick(int levelIndex)
    {
        if (LevelChooseClicked != null)
        {
            // Turns a slot on the current page of nine into a level number; for example, slot 3 on
            // page 2 gives 3 + 2*9 - 9 = 12, and page 1 leaves the slot unchanged. It looks up a
            // LevelController in the scene on every click.
            LevelChooseClicked(levelIndex + FindObjectOfType<LevelController>().currentPage * 9 - 9);
            AudioController.Instance.PlayUIClickSound();
        }
    }

    //dont use Play sound for virtual button clicks
    public void LevelChooseVirtualClick(int levelIndex)
    {
        if (LevelChooseClicked != null)
        {
            LevelChooseClicked(levelIndex);
        }
    }

    public void BackButtonUIClick()
    {
        if (BackButtonClicked != null)
        {
            BackButtonClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }
}
