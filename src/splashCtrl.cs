/*
 * Hands control from the splash to loading: it finds the MainSceneLoadMgr, swaps the splash camera
 * for the loading camera, and starts level loading.
 */
using UnityEngine;

public class splashCtrl : MonoBehaviour 
{
    public MainSceneLoadMgr loadPageMgr;

    private void Start()
    {
        loadPageMgr = FindObjectOfType<MainSceneLoadMgr>();
    }

    public void EndSplash()
    {
        loadPageMgr.camSplash.enabled = false;
        loadPageMgr.camLoading.enabled = true;
    }

    public void SceneLoad()
    {
        StartCoroutine(loadPageMgr.IENextLoadLevel());
    }
}
