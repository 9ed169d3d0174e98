using UnityEngine;

/// <summary>
/// Results screen with no behaviour yet.
/// </summary>
public class ResultUIState : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
