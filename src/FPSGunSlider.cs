using UnityEngine;

/// <summary>
/// A stat bar of the loadout screen: the current value, the next level's value and a label.
/// </summary>
public class FPSGunSlider : MonoBehaviour
{
    public UISprite Background;
    public UISprite Slider;
    public UISprite SubSlider;
    public UILabel Label;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetSliderLength(float length)
    {
        Background.fillAmount = length;
    }

    public void SetSliderValue(float value)
    {
        Slider.fillAmount = value;
    }

    public void SetSubSliderValue(float value)
    {
        SubSlider.fillAmount = value;
    }

    public void SetLabelText(string text)
    {
        Label.text = text;
    }
}
