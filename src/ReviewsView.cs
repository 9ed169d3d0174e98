using UnityEngine;
using System;

/// <summary>
/// 评分弹窗面板
/// </summary>
public class ReviewsView : MonoBehaviour {

	/// <summary>
	/// 应用程序编号
	/// </summary>
	public string AppleID;
	/// <summary>
	/// Bundle编号
	/// </summary>
	public string BundleIdentifier;

    /// <summary>
    /// 是否只给一次 评价
    /// </summary>
    public bool OneOff;

    /// <summary>
    /// 默认最少统计次数.
    /// </summary>
    public int Min = 1;

	/// <summary>
	/// 默认统计周期.
	/// </summary>
	public int Count = 1;

	/// <summary>
	/// 默认再次评分时间.
	/// </summary>
	public int Days = 1;

	/// <summary>
	/// 评分结束回调.
	/// </summary>
	private Action _onComplete;

	/// <summary>
	/// 系统数据(以配置名称操作).
	/// </summary>
	private string xIndex = "Reviews";

	/// <summary>
	/// 是否已经初始化(指定配置显示弹窗).
	/// </summary>
	private bool isInited { get { return xDataPrefs.Get<bool> (xIndex, "isInited"); } set { xDataPrefs.Set (xIndex, "isInited", value); } }

	/// <summary>
	/// 弹窗状态(1 已评) (0 启动) (-1 再评) (指定配置显示弹窗).
	/// </summary>
	private int state { get { return xDataPrefs.Get<int> (xIndex, "flag"); } set { xDataPrefs.Set (xIndex, "flag", value); } }

	/// <summary>
	/// 启动计数器(指定配置显示弹窗).
	/// </summary>
	private int count { get { return xDataPrefs.Get<int> (xIndex, "count"); } set { xDataPrefs.Set (xIndex, "count", value); } }
	
	/// <summary>
	/// 再评保存时间(指定配置显示弹窗).
	/// </summary>
	private string time { get { return xDataPrefs.Get<string> (xIndex, "time"); } set { xDataPrefs.Set (xIndex, "time", value); } }

	/// <summary>
	/// A second instance destroys itself but still runs the rest of Awake this frame.
	/// </summary>
	void Awake () {
		//判断是否已经初始化.
		if (Reviews.Singleton != null) {
			Destroy(gameObject);
		} else {
			Reviews.Singleton = this;
		}

		//防止过期
		DontDestroyOnLoad(gameObject);
		//判断默认统计次数
		Min = (Min > 0) ? Min : 1;
		//判断默认统计周期
		Count = (Count > 0) ? Count : 1; 
		//判断默认再次评分时间
		Days = (Days > 0) ? Days : 1;
		//判断是否被禁用
		if (String.IsNullOrEmpty (BundleIdentifier)) {
			Debug.LogError ("[Reviews] Disabled. Invalid Bundle Identifier !");
			return;
		}
		//判断是否已经初始化.
		if (!isInited) {
			//标记已经初始化.
			isInited = true;
			//重置变量.
			state = 0;
			count = 0;
			time = string.Empty;
			xDataPrefs.Save (xIndex); 
		}
	}

	/// <summary>
	/// 启动 (默认 不执行)
	/// </summary>
	/// <param name="onComplete">评分对话框弹出后的结束回调.</param>
	public void Run (Action onComplete) {
		_onComplete = onComplete;
		//状态
		bool shown = false;
		//再次评分(当前时间 - 记录时间 >= 默认延时时间 时弹窗).
		if (this.state == -1) {
			// Parses the text saved by DateTime.Now.ToString() under the current culture; throws
			// if it does not parse.
			if ((DateTime.Now - DateTime.Parse (time)).Days >= Days) {
				shown = showAlert ();
			}
		}
		//初始评分(启动次数 从 INIT 开始 直到 0 时弹窗 随后N次 必定是N的倍数 时弹窗)
		else if (this.state == 0) {
			// Shows on launch Min, then every Count launches. Example: Min=3, Count=2 shows on
			// launches 3, 5, 7.
			int _count = count + 1 - Min;
			if (_count == 0 || (_count > 0 && _count % Count == 0)) {
				shown = showAlert ();
			}
		}
		//递增评分计数器(该计数器应该在游戏启动后被记录，否者将会与预想的记录不同步).
		count++;
		//没有弹窗
		if (!shown) {
			//没有弹窗(回调)
			if (_onComplete != null) {
				_onComplete();
			}
		}
	}

	private bool showAlert () {
		UIMessage.ShowConform ("RateThisGame", OnCallBack, false);
		return true;
	}

	/// <summary>
	/// 评分对话框结束回调(分3种选择)
	/// </summary>
	/// <param name="index">对话框点击的按钮下标.</param>
	private void OnCallBack (UIMessage.ConformEnum index) {
		//评价
		if (index == UIMessage.ConformEnum.OK) {
			state = 1;
			time = string.Empty;
			Application.OpenURL ("http://play.google.com/store/apps/details?id=" + BundleIdentifier);
            //结束
            UIMessage.ShowAlert("ThanksForRate", () =>
            {
                //弹窗结束(结束回调)
                if (_onComplete != null)
                {
                    _onComplete();
                }
            }, false);
        }
		//记得再评
		else if (index == UIMessage.ConformEnum.Cancel) {
            // Cancel stops prompting only when OneOff is set; otherwise counting resumes.
            state = OneOff ? 1 :0;
            time = string.Empty;
        }
		//稍后再评
		else {
			state = -1;
			time = DateTime.Now.ToString ();
		}
		// OK invokes the callback after the thanks alert closes instead of here.
		if (index != UIMessage.ConformEnum.OK) {
		//弹窗结束(结束回调)
			if (_onComplete != null) {
				_onComplete();
			}
        }
    }
}
