/*
 * Switches from the splash camera to the loading camera when GameMgr already exists.
 * IENextLoadLevel, run as a coroutine, loads nextLoadLevel asynchronously and copies its progress
 * to loadingBar each frame until done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainSceneLoadMgr : MonoBehaviour {
	public Image loadingBar = null;
	public Camera camSplash = null;
	public Camera camLoading = null;
	public string nextLoadLevel = string.Empty;

	void Start () {
		if (GameMgr.instance == null) {	// 처음 실행 시
		} else {
			camSplash.enabled = false;
			camLoading.enabled = true;
		}
	}

	public IEnumerator IENextLoadLevel () {
		AsyncOperation async = Application.LoadLevelAsync(nextLoadLevel);
		while(!async.isDone) {
			loadingBar.fillAmount = async.progress;
			yield return true;
		}
		loadingBar.fillAmount = 1f;
	}
}
