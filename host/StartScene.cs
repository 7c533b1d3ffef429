// The "Start" scene: the loader that shows the splash (first launch) or the loading page, then loads "Main".
using UnityEngine;
using UnityEngine.UI;

public static class StartScene
{
    public static void Build()
    {
        MainSceneLoadMgr loader = Build.Add<MainSceneLoadMgr>("MainSceneLoadMgr");
        loader.nextLoadLevel = "Main";
        loader.camSplash = Build.Add<Camera>("Camera_Splash");
        loader.camLoading = Build.Add<Camera>("Camera_Loading");
        loader.camLoading.enabled = false;
        loader.loadingBar = Build.Add<Image>("Image_LoadingBar");
        Build.Add<splashCtrl>("Splash");
    }
}
