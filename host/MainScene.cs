public static class MainScene
{
    public static void Build()
    {
        Scenes.NotBuilt("MainScene");
    }
}
