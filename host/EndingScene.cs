public static class EndingScene
{
    public static void Build()
    {
        Scenes.NotBuilt("EndingScene");
    }
}
