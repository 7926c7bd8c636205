using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shifts the text and fill objects of the button down when button graphic depresses
/// </summary>

[RequireComponent(typeof(Button))]
public class BrushButtonTransitionHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    Vector3 buttonTextOrigPos;
    Vector3 fillOrigPos;
    Button button;
    public RectTransform buttonText; //This is the text object that is affected by the shift
    public RectTransform fillImage; //This is the fill object that is affected by the shift

    //Store other variables
	void Start ()
    {
        button = GetComponent<Button>();
        buttonTextOrigPos = buttonText.localPosition;
        if(fillImage != null)
        {
            fillOrigPos = fillImage.localPosition;
        }
    }
    
    //Shift object down when pressing down on the button and button is interactable
    public void OnPointerDown(PointerEventData eventData)
    {
        if (button.interactable)
        {
            // Each press shifts the items again from where they are now, so the reset on pointer
            // up or exit relies on the stored starting positions.
            buttonText.localPosition = new Vector3(buttonText.localPosition.x, buttonText.localPosition.y - 9f, 0f);
            if (fillImage != null)
                fillImage.localPosition = new Vector3(fillImage.localPosition.x, fillImage.localPosition.y - 3f, 0);
        }
    }

    //Revert object position if button is interactable
    public void OnPointerUp(PointerEventData eventData)
    {
        // Positions are only restored while the button is interactable. If it becomes
        // non-interactable while pressed, the labels stay shifted.
        if(button.interactable && GetComponent<Button>().interactable)
        {
            buttonText.localPosition = buttonTextOrigPos;
            if (fillImage != null)
                fillImage.localPosition = new Vector3(fillImage.localPosition.x, fillOrigPos.y, fillOrigPos.z);
        }
    }

    //This is implemented to overcome a bug where the click is not released when a new viewport is open
    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the button restores the same positions as releasing it, so a press that never
        // gets a release still returns the labels.
        if (button.interactable && GetComponent<Button>().interactable)
        {
            buttonText.localPosition = buttonTextOrigPos;
            if (fillImage != null)
                fillImage.localPosition = new Vector3(fillImage.localPosition.x, fillOrigPos.y, fillOrigPos.z);
        }
    }
}
