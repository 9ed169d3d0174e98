/*
 * On each enable, requests this clip as background music; an unchanged clip keeps playing.
 */
using UnityEngine;

public class PlayBGMOnEnable : MonoBehaviour {

	public AudioClip BGM;

	void OnEnable(){
		AudioController.PlayBGM (BGM);
	}

}
