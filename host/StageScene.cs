public static class StageScene
{
    public static void Build(int stage)
    {
        Scenes.NotBuilt(stage == 0 ? "StageFix_Tutorial" : string.Format("StageFix_{0:00}", stage));
    }
}
