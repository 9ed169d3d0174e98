/*
 * NGUI tweener that counts a UILabel's number from one long value to another and formats each
 * step. The static Begin overloads restart the tween from the number currently shown. The duration
 * comes either from a speed (distance over speed, capped at 2 s) or is given directly. A zero
 * duration writes the target at once.
 */
using UnityEngine;
[AddComponentMenu("NGUI/Tween/Tween Number")]
public class TweenLong : UITweener {
	public long from = 0;
	public long to = 1;
    public string numberFormat = "{0:N0}";
	
	UILabel mLabel;
    /// <summary>
    /// 当前数字
    /// </summary>
	[HideInInspector]
    public long currentNum = 0;

    public UILabel Label
    {
        get
        {
            // The label is looked for on this object first, then in children; if none is found the
            // tweener logs an error and disables itself.
            if (mLabel == null)
            {
                mLabel = GetComponent<UILabel>();
                if (mLabel == null)
                {
                    mLabel = GetComponentInChildren<UILabel>();
                    if (mLabel == null)
                    {
                        Debug.LogError("TweenNumber needs an UILabel to work with", this);
                        enabled = false;
                    }
                }
            }
            return mLabel;
        }
    }
	public long value { get { return currentNum; }
		set {
			currentNum = value;
            string text;
            if (!string.IsNullOrEmpty(numberFormat))
            {
                text = string.Format(numberFormat, currentNum);
            }
            else
            {
                text = currentNum.ToString();
            }
            Label.text = text;
		} }
	
	override protected void OnUpdate(float factor, bool isFinished)
	{
        // Lerp works in float and the cast truncates (factor 0.5 from 0 to 5 shows 2), so the
        // final frame assigns to directly.
        if (factor == 1)
        {
            value = to;
        }
        else
        {
            value = (long)Mathf.Lerp(from, to, factor);
        }
	    
	}
    
	/// <param name="go">Go.</param>
	/// <param name="speedPerSecond">Speed per second.</param>
	/// <param name="targetNum">Target number.</param>
	static public TweenLong Begin(GameObject go, long speedPerSecond, long targetNum)
	{
        var twn = UITweener.Begin<TweenLong>(go, 1f);
        // Starting from currentNum makes a retarget mid-tween continue from the number on screen.
        twn.from = twn.currentNum;
        twn.to = targetNum;
        // Distance over speed: 0 to 35 at 10 per second gives 3.5 s, clamped to 2 s; a speed of 0
        // gives 0.
        float time = (speedPerSecond != 0L) ? Mathf.Abs((float)(twn.to - twn.from) / speedPerSecond) : 0f;
        time = Mathf.Min(time, 2.0f);
        twn.duration = time;

        if (time <= 0f)
        {
            // Samples the end state so the label shows targetNum immediately, then disables the
            // component so it stops updating.
            twn.Sample(1f, true);
            twn.enabled = false;
        }
        return twn;
	}

    static public TweenLong Begin(GameObject go, float duration, long targetNum)
    {
        var twn = UITweener.Begin<TweenLong>(go, 1f);
        twn.from = twn.currentNum;
        twn.to = targetNum;
        twn.duration = duration;

        if (duration <= 0f)
        {
            twn.Sample(1f, true);
            twn.enabled = false;
        }
        return twn;
    } 
    static public TweenLong Begin(GameObject go, float duration, long targetNum,string numFormat)
    {
        var twn = UITweener.Begin<TweenLong>(go, 1f);
        twn.from = twn.currentNum;
        twn.to = targetNum;
        twn.duration = duration;
        // Also replaces numberFormat, which stays on the component for later Begin calls.
        twn.numberFormat = numFormat;

        if (duration <= 0f)
        {
            twn.Sample(1f, true);
            twn.enabled = false;
        }
        return twn;
    }
    static public TweenLong Begin(GameObject go, int speedPerSecond, int targetNum)
    {
        return Begin(go, (long)speedPerSecond, (long)targetNum);
    }
    static public TweenLong Begin(GameObject go, int speedPerSecond, uint targetNum)
    {
        return Begin(go, (long)speedPerSecond, (long)targetNum);
    }
}
