/*
 * On entry, fades the overlay in; each frame, eases the time scale toward 0.001, which nearly
 * pauses play. reason moves to the hide state once ShouldShow turns false.
 */
using UnityEngine;
using Prime31.StateKit;

public class ToturialShowState : SKState<ToturialBase>
{

    /// <summary>
    /// Reading first consumes the context's Reset flag, then returns false whenever tutorials are
    /// turned off globally. Writing ignores the value: if the tip is still due, it marks the tip
    /// shown, or on the final tip (EndToturial) it turns tutorials off.
    /// </summary>
    public bool ShouldShow
    {
        get
        {
            if (_context.Reset)
            {
                isShowed = false;
                _context.Reset = false;
            }
            if (!GameController.ShowToturial)
            {
                isShowed = false;
                return false;
            }
            return !isShowed;
        }
        set
        {
            if (ShouldShow)
            {
                if (_context.EndToturial)
                {
                    GameController.ShowToturial = false;
                    isShowed = false;
                }
                else
                {
                    isShowed = true;
                }
            }
        }
    }
    private bool isShowed = false;

    public void Reset()
    {
        this.isShowed = false;
    }
    public override void begin()
    {
        base.begin();

        _context.Show();

    }

    public override void reason()
    {
        base.reason();
        if (!ShouldShow)
        {
            _machine.changeState<ToturialHideState>();
        }
    }

    public override void update(float deltaTime)
    {
        vp_TimeUtility.FadeTimeScale(0.001f, 0.2f);
    }

    public override void end()
    {
        base.end();
        // Leaving the state records this tip as shown, so reason will not bring it back until
        // Reset is set.
        ShouldShow = false;
    }
}
