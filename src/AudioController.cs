using UnityEngine;


/// <summary>
/// Persistent audio owner. The static controller points at the first woken instance; the
/// static members below assume one exists.
/// </summary>
public class AudioController : MonoBehaviour {

	static AudioController controller = null;

	AudioListener mListener = null;	//音频接收者
	GameObject _gameObject = null;
	Transform _transform = null;
	private AudioSource bgmAudioSource = null;	//背景音乐播放控制

	/// <summary>
	/// Mute state lives in NGUITools.soundVolume, so it reads correctly even before any controller
	/// exists; BGM and the global listener volume are only touched once a controller has woken.
	/// </summary>
	public static bool Mute{
		get{
			return NGUITools.soundVolume == 0f;
		}
		set{
			if (value) {
				NGUITools.soundVolume = 0f;  //禁用所有 NGUI的声音
				if(controller != null && controller.bgmAudioSource != null)controller.bgmAudioSource.volume = 0f;  //BGM设为0
				if(controller != null && controller.mListener != null)AudioListener.volume = 0f; //禁用游戏中所有声音
			} else {
				NGUITools.soundVolume = 1f;  //启用所有 NGUI的声音
				if(controller != null && controller.bgmAudioSource != null)controller.bgmAudioSource.volume = 1f;  //BGM设为1
				if(controller != null && controller.mListener!=null)AudioListener.volume = 1f;  //启用游戏中所有声音
			}
		}
	}


	bool shouldChangeBGM = false;	//是否应该改变BGM
	AudioClip bgm;	//背景音乐
	/// <summary>
	/// 设置bgm
	/// </summary>
	public AudioClip BGM{
		get{
			return bgm;
		}
		// Only a different clip raises the flag, so requesting the clip already playing never
		// restarts it.
		private set{
			if(bgm != value){
				shouldChangeBGM = true;
				bgm = value;
			}
		}
	}


	void Awake(){
		// The start scene is loaded again after each game: only the first controller stays.
		if (controller != null) {
			Destroy(gameObject);
			return;
		}
		controller = this;
		_gameObject = gameObject;
		// Adds its own AudioListener here, so the scene must not keep another active listener.
		mListener = _gameObject.AddComponent<AudioListener> ();
		DontDestroyOnLoad (_gameObject);
		_transform = transform;
		InitBGMAudioSource ();

	}

	//初始化背景广播音乐
	void InitBGMAudioSource(){
		bgmAudioSource = new GameObject ("BGM Source").AddComponent<AudioSource>();
		bgmAudioSource.transform.parent = transform;
		bgmAudioSource.loop = true;
		// Starts at the NGUI volume so a mute set before this object woke still applies to BGM.
		bgmAudioSource.volume = NGUITools.soundVolume;
	}

	/// <summary>
	/// 设置位置
	/// </summary>
	/// <param name="pos"> 位置</param>
	public static void SetListenerPosition(Vector3 pos){
		controller._transform.position = pos;
	}

	/// <summary>
	/// 设置开始播放背景音乐
	/// </summary>
	/// <param name="clip"> 音乐片段</param>
	public static void PlayBGM(AudioClip clip){
		// Throws if no controller has woken yet; the clip is swapped in the next Update rather
		// than here.
		if(controller.bgmAudioSource!=null)	controller.BGM = clip;
	}

	void Update(){
		if(shouldChangeBGM && bgmAudioSource!=null){
			bgmAudioSource.Stop();
			bgmAudioSource.clip = BGM;
			bgmAudioSource.Play();
			shouldChangeBGM = false;
		}
	}

}
