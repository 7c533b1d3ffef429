// The "Start" scene: the loader that shows the splash (first launch) or the loading page, then loads "Main".
using UnityEngine;
using UnityEngine.UI;

public static class StartScene
{
    public static void Build()
    {
        MainSceneLoadMgr loader = Make.Add<MainSceneLoadMgr>("MainSceneLoadMgr");
        loader.nextLoadLevel = "Main";
        loader.camSplash = Make.Add<Camera>("Camera_Splash");
        loader.camLoading = Make.Add<Camera>("Camera_Loading");
        loader.camLoading.enabled = false;
        loader.loadingBar = Make.Add<Image>("Image_LoadingBar");
        // The splash clip, the default state whenever "Start" loads: the logo, then the loading page that loads "Main".
        Animator splash = Make.Add<splashCtrl>("Splash").gameObject.AddComponent<Animator>();
        Make.Clip(splash, "", 2.5f, Make.Ev(2f, "EndSplash"), Make.Ev(2.5f, "SceneLoad"));
    }
}
