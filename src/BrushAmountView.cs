/*
 * Shows how much of one brush colour is left, as a bar and a number, driven by static
 * BrushController events. While enabled, it listens to the change event matching its brushType and
 * to the shared reset event. Each reset stores this colour's full amount, and later changes are
 * drawn as a fraction of it. Until a reset arrives, fullAmount is zero, so changes only shrink the
 * bar to zero width and update the text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BrushAmountView : MonoBehaviour
{
    public enum BrushType
    {
        CYAN,
        MAGENTA,
        GREEN
    }

    public BrushType brushType;
    public Text textIndicator;
    private RectTransform rectTransform;

    /// <summary>
    /// Full amount for this colour from the last reset; the divisor for every fill ratio.
    /// </summary>
    private float fullAmount;
    private float fillMultiplier;

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        if (brushType == BrushType.CYAN)
        {
            BrushController.OnCyanBrushChange += UpdateBrushAmountUI;
        }
        else if (brushType == BrushType.GREEN)
        {
            BrushController.OnGreenBrushChange += UpdateBrushAmountUI;
        }
        else if (brushType == BrushType.MAGENTA)
        {
            BrushController.OnMagentaBrushChange += UpdateBrushAmountUI;
        }
        // Every view subscribes to the reset, whatever its colour, since one reset carries all
        // three amounts.
        BrushController.OnBrushAmountReset += ResetBrushAmount;
    }
    private void OnDisable()
    {
        if (brushType == BrushType.CYAN)
        {
            BrushController.OnCyanBrushChange -= UpdateBrushAmountUI;
        }
        else if (brushType == BrushType.GREEN)
        {
            BrushController.OnGreenBrushChange -= UpdateBrushAmountUI;
        }
        else if (brushType == BrushType.MAGENTA)
        {
            BrushController.OnMagentaBrushChange -= UpdateBrushAmountUI;
        }

        BrushController.OnBrushAmountReset -= ResetBrushAmount;
    }

    private void UpdateBrushAmountUI(float newAmount)
    {
        if (brushType == BrushType.CYAN)
        {
            if (fullAmount != 0f)
                rectTransform.anchoredPosition = new Vector2(-160f + newAmount / fullAmount * 50, rectTransform.anchoredPosition.y);
        }
        else if (brushType == BrushType.MAGENTA)
        {
            if (fullAmount != 0f)
                rectTransform.anchoredPosition = new Vector2(60f + newAmount / fullAmount * 50, rectTransform.anchoredPosition.y);
        }
        else if (brushType == BrushType.GREEN)
        {
            if (fullAmount != 0f)
                rectTransform.anchoredPosition = new Vector2(-50f + newAmount / fullAmount * 50, rectTransform.anchoredPosition.y);
        }

        if (fullAmount == 0f)
        {
            rectTransform.sizeDelta = new Vector2(0, 40);
        }
        else
        {
            rectTransform.sizeDelta = new Vector2(newAmount / fullAmount * 100, 40);
        }

        // The cast truncates toward zero, so 3.9 shows "3"; negative amounts show "0".
        int intValue = (int)newAmount;
        if (intValue < 0)
            intValue = 0;
        textIndicator.text = intValue.ToString();
    }

    private void ResetBrushAmount(float cyan, float magenta, float green)
    {
        if (brushType == BrushType.CYAN)
        {
            fullAmount = cyan;
        }
        else if (brushType == BrushType.MAGENTA)
        {
            fullAmount = magenta;
        }
        else if (brushType == BrushType.GREEN)
        {
            fullAmount = green;
        }
        // Redraws the bar at full width for the new amount.
        UpdateBrushAmountUI(fullAmount);
    }
}
