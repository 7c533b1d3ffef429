public static class UIScene
{
    public static void Build()
    {
        Scenes.NotBuilt("UIScene");
    }
}
