/*
 * On entry, hides the overlay; on each frame, eases the time scale back toward 1 over 0.2.
 */
using UnityEngine;
using Prime31.StateKit;

public class ToturialHideState : SKState<ToturialBase>
{

    public override void begin()
    {
        base.begin();
        _context.Hide();
    }

    public override void update(float deltaTime)
    {
        vp_TimeUtility.FadeTimeScale(1f, 0.2f);
    }

    public override void end()
    {
        base.end();
    }
}
