using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 平台要求
/// </summary>
public class Platforms : MonoBehaviour {

	/// <summary>
	/// 当前平台
	/// </summary>
	private static List<Platform> Current { 
		get {
			List<Platform> _list = new List<Platform> ();
			_list.Add (Platform.Unknown);
			_list.Add (Platform.Android);
			_list.Add (Platform.Google);
			//根据情况添加
			return _list;
		}
	}
	
	/// <summary>
	/// 判断当前平台 是否等于 指定平台(们)
	/// </summary>
	/// <param name="platforms">指定平台(们)</param>
	/// <returns></returns>
	public static bool Is (params Platform[] platforms) {
		// True if any requested platform is current; an empty argument list gives false.
		return platforms.Any (platform => Current.Contains (platform));
	}
	
	/// <summary>
	/// 当前平台
	/// </summary>
	private static bool _Is (Platform platform) {
		return Current.Contains (platform);
	}

	/// <summary>
	/// 是否自动删除
	/// </summary>
	public bool autoDestory;

	/// <summary>
	/// 指定在哪些平台 (一旦创建就不会删除 ...)
	/// </summary>
	public List<Platform> platforms;

	void Awake () {
		// A null platforms list throws here. The object stays active only when a listed platform
		// is current.
		bool _active = platforms.Exists (_Is);
		if (!_active) {
			Debug.LogError (string.Format ("[Platforms] {0} is not valid on this platform, {1}!", name, autoDestory ? "auto destory" : "set inactive"));
		}
		//设置物体是否active
		gameObject.SetActive (_active);
		// With autoDestory the inactive object is also destroyed instead of merely hidden.
		if (autoDestory && !_active) {
			Destroy (gameObject);
		}
	}
}
