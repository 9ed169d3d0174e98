using UnityEngine;
using System;

/// <summary>
/// 评分组件 - 帮助用户指引玩家评论游戏内容的系统.
/// </summary>
public static class Reviews {

	/// <summary>
	/// 单例对象
	/// </summary>
	public static ReviewsView Singleton;

	/// <summary>
	/// 是否初始化 (指定是否已经实例化单例对象) (默认 False)
	/// </summary>
	private static bool IsSingleton {
		get {
			if (Singleton != null) {
				return true;
			} else {
				Debug.LogError ("[Reviews] Uninstantiated.");
				return false;
			}
		}
	}

	/// <summary>
	/// 启动 (默认 不执行)
	/// </summary>
	public static void Run () {
		Run (null);
	}
	
	/// <summary>
	/// 启动 (默认 不执行)
	/// </summary>
	/// <param name="onComplete">评分对话框弹出后的结束回调.</param>
	public static void Run (Action onComplete) {
		// Logs an error and skips the callback when no ReviewsView exists.
		if (IsSingleton) {
			Singleton.Run(onComplete);
		}
	}
}
