using LitJson;
using UnityEngine;

// 处理预处理
public class Initialize : MonoBehaviour {

	//载入UI的异步操作
	AsyncOperation asyncUIOp;

	/// <summary>
	/// Persists across scene loads, and hangs the coroutine and data components on this object.
	/// The start scene is loaded again after each game while the first Initialize, and the UI it
	/// loaded, live on: a second one destroys itself.
	/// </summary>
	private void Awake()
	{
		if (UIController.Instance != null) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);

		gameObject.AddComponent<InitCoroutine>();
		gameObject.AddComponent<xData>();

	}

	// Use this for initialization
	void Start () {
		// Loads the UI scene additively so the current scene stays.
		asyncUIOp = Application.LoadLevelAdditiveAsync(GameScene.UI.ToString());
	}
}
