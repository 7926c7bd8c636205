/*
 * Lowers a button's label 10 units on press and restores it on release or pointer exit, only while
 * the button is interactable. Brush and camera buttons keep the lowered label on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ButtonTransitionHandler : MonoBehaviour,
    IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{

    public RectTransform buttonText;
    Vector3 buttonTextOrigPos;
    private Button button;

	void Start () {
        button = GetComponent<Button>();
        buttonTextOrigPos = buttonText.localPosition;
	}


    public void OnPointerDown(PointerEventData eventData)
    {
        if (button.interactable)
        {
            // The offset is relative, so two presses without a restore lower the label 20 units.
            buttonText.localPosition = new Vector3(buttonText.localPosition.x, buttonText.localPosition.y - 10f, 0f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Objects whose names contain these button names skip the restore here, though pointer
        // exit still restores them.
        if (button.interactable && !name.Contains("CyanButton") && !name.Contains("GreenButton") && !name.Contains("MagentaButton") && !name.Contains("CameraButton"))
        {
            buttonText.localPosition = buttonTextOrigPos;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (button.interactable && GetComponent<Button>().interactable)
        {
            buttonText.localPosition = buttonTextOrigPos;
        }
    }
}
