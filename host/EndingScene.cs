// The "EndingScene": the cutscene robot and pilot whose materials EndingCtrl swaps, the credits texts (LanguageCtrl), and
// EndingCtrl, whose clip calls LoadStartScene at the end of the credits, which goes back to "Start".
using UnityEngine;
using UnityEngine.UI;

public static class EndingScene
{
    public static void Build()
    {
        // LanguageCtrl first: its Start sets the instance that EndingCtrl uses 0.1 s after its own Start.
        LanguageCtrl language = Make.Add<LanguageCtrl>("LanguageCtrl");
        GameObject credits = Make.Obj("Canvas_Ending");
        language.scroll1 = Make.Txt("Scroll01", credits);
        language.scroll2 = Make.Txt("Scroll02", credits);
        language.scroll3 = Make.Txt("Scroll03", credits);
        language.scroll4 = Make.Txt("Scroll04", credits);
        language.scroll5 = Make.Txt("Scroll05", credits);
        language.scroll6 = Make.Txt("Scroll06", credits);
        language.scroll7 = Make.Txt("Scroll07", credits);
        language.scroll8 = Make.Txt("Scroll08", credits);
        language.scroll9 = Make.Txt("Scroll09", credits);
        language.scroll10 = Make.Txt("Scroll10", credits);
        language.scroll11 = Make.Txt("Scroll11", credits);
        language.scroll12 = Make.Txt("Scroll12", credits);
        language.scroll13 = Make.Txt("Scroll13", credits);

        // The cutscene robot: skinned parts and a rigid one; the pilot: one skinned mesh.
        GameObject robot = Make.Obj("RobotCutScene");
        Make.Add<SkinnedMeshRenderer>("Robot_Body", robot);
        Make.Add<SkinnedMeshRenderer>("Robot_Legs", robot);
        Make.Add<MeshRenderer>("Robot_Weapon", robot);
        GameObject pilot = Make.Obj("Pilot");
        Make.Add<SkinnedMeshRenderer>("Pilot_Mesh", pilot);

        EndingCtrl ending = Make.Add<EndingCtrl>("EndingCtrl");
        ending.fadeAnim = Make.Add<Animator>("Image_Fade", credits);
        // The ending's clip, its default state: the credits roll, then back to the start.
        Make.Clip(ending.gameObject.AddComponent<Animator>(), "", 15f, Make.Ev(15f, "LoadStartScene"));
    }
}
