/*
 * Toggle that stores the inverse of its checked state in GameController.ShowToturial, so checked
 * means the tutorial is hidden.
 */
using UnityEngine;
public class ToturialToggle : MonoBehaviour
{
    UIToggle toggle;
    void Awake()
    {
        toggle = GetComponentInChildren<UIToggle>();
        EventDelegate.Add(toggle.onChange, OnTotorialToggleValueChange);
    }
    void OnEnable()
    {
        toggle.value = !GameController.ShowToturial;
    }
    void OnTotorialToggleValueChange()
    {
        GameController.ShowToturial = !toggle.value;
    }
}
