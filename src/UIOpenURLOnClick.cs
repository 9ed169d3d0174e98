/*
 * Clicking opens the configured url; an empty url does nothing.
 */
using UnityEngine;

public class UIOpenURLOnClick : MonoBehaviour
{
	public string url;

	private void OnClick()
	{
		if (!string.IsNullOrEmpty (url)) {
			Application.OpenURL(url);	
		}
	}
}
