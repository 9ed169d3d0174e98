/*
 * A UI state whose start and begin or end animation steps do nothing.
 */
using UnityEngine;

public class EmptyUIState : UIState
{

    protected override void Start()
    {
    }
    protected override void BeginAnimation()
    {
    }

    protected override void EndAnimation()
    {
    }
}
