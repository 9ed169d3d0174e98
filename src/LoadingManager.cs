using System;

/// <summary>
/// 加载管理器、异步加载并显示进度（负载均衡）管理类
/// </summary>
public static class LoadingManager
{

	/// <summary>
	/// 需要被异步加载的scene名称
	/// </summary>
	public static string loadingSceneName;

	/// <summary>
	/// 自动加载下一个场景
	/// </summary>
	public static bool shouLoadNext;

	/// <summary>
	/// 正在异步加载时的回调 in loading..
	/// </summary>
	public static Action onLoading;

    /// <summary>
    /// 加载结束active没有执行
    /// </summary>
    public static Action onLoaded;

	/// <summary>
	/// 加载结束回调 after
	/// </summary>
	public static Action afterLoaded;

    /// <summary>
    /// 加载场景静态接口
    /// </summary>
    /// <param name="sceneName">Scene名</param>
    /// <param name="shouShowNextImmediately">设置是否自动加载下一个场景，设置为false的话 需要手动调用</param>
    /// <param name="_onLoading">正在加载时的回调</param>
    /// <param name="_onLoaded">加载结束时的回调</param>
    /// <param name="_afterLoaded">active执行后的回调</param>

    public static void LoadLevel(string sceneName,bool shouShowNextImmediately = true, Action _onLoading = null, Action _onLoaded = null, Action _afterLoaded = null)
	{
		// An empty name does nothing and leaves previous callbacks in place.
		if (string.IsNullOrEmpty(sceneName)) {
			return;
		}
        // State is static and overwritten, so only the latest request's callbacks run.
        loadingSceneName = sceneName;
        shouLoadNext = shouShowNextImmediately;
		onLoading = _onLoading;
        onLoaded = _onLoaded;
        afterLoaded = _afterLoaded;
        // Switches to the loading scene, whose LoadingHelper reads these fields.
        UnityEngine.Application.LoadLevel(GameScene.Loading.ToString());
    }
}
