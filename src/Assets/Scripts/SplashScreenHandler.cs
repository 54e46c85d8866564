/*
 * Shows the splash screen's banner and launch content, then loads StartScene asynchronously after
 * a 0.2 second wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashScreenHandler : MonoBehaviour {
	AsyncOperation loading = null;
	void Start()
	{
		GC.loadBanner();
		StartCoroutine(startLoading());
		GC.ShowPHContent("game_launch");
	}
	IEnumerator startLoading()
	{
		yield return new WaitForSeconds(0.2f);
		loading = Application.LoadLevelAsync("StartScene");
        yield return loading;
		loading.allowSceneActivation = true;
	}
}
