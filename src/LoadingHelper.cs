/*
 * Runs in the loading scene. It shows one random background, loads the scene named in
 * LoadingManager, and calls the onLoading and onLoaded callbacks. It then holds until shouLoadNext
 * is true, clears the scene name, calls afterLoaded and destroys itself. Marking itself
 * DontDestroyOnLoad keeps the coroutine alive after the target scene replaces the loading scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoadingHelper :MonoBehaviour{

    /// <summary>
    /// 加载背景图
    /// </summary>
    public GameObject[] trips;


	IEnumerator Start()
	{
		DontDestroyOnLoad(gameObject);

        if (trips != null && trips.Length > 0)
        {
            trips[UnityEngine.Random.Range(0, trips.Length)].SetActive(true);
        }

		// Reached when the loading scene opens without LoadLevel. It goes to the start scene and
		// holds there until something sets shouLoadNext.
		if(LoadingManager.loadingSceneName == null)
		{
			LoadingManager.loadingSceneName = GameScene.RealStartScene.ToString();
            LoadingManager.shouLoadNext = false;
		}

        var async = Application.LoadLevelAsync(LoadingManager.loadingSceneName);

        // Resumes only once the load finishes, so the isDone loop below waits no further frames.
        yield return async;

        if (LoadingManager.onLoading != null)
		{
			try
			{
				LoadingManager.onLoading();
			}catch{}
		}

		while(!async.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		if(LoadingManager.onLoaded != null)
		{
			try
			{
				LoadingManager.onLoaded();
			}catch{}
		}

        // Polls once per frame. If reading the flag throws, the wait ends.
        if (!LoadingManager.shouLoadNext)
        {
            bool wait = true;
            do
            {
                try
                {
                    wait = !LoadingManager.shouLoadNext;
                }
                catch
                {
                    wait = false;
                }
                if (wait)
                {
                    yield return new WaitForEndOfFrame();
                }
            } while (wait);
        }

        // Cleared so the next load without a request falls back to the start scene; before the
        // callback, so a load it requests keeps its scene.
        LoadingManager.loadingSceneName = null;

        if (LoadingManager.afterLoaded != null)
		{
			try
			{
				LoadingManager.afterLoaded();
			}catch{}
		}

		Destroy(gameObject);
    }
}
