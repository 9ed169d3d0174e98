/*
 * Input field that raises its panel 200 units while selected and lowers it by the same amount when
 * deselected.
 */
using UnityEngine;


public class UIMobileInput : UIInput
{

    protected override void OnSelect(bool isSelected)
    {
        base.OnSelect(isSelected);

        if (isSelected)
        {
            label.panel.transform.localPosition += new Vector3(0, 200, 0);
        }
        else
        {
            label.panel.transform.localPosition -= new Vector3(0, 200, 0);
        }
    }

}
