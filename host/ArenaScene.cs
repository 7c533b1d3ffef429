public static class ArenaScene
{
    public static void Build()
    {
        Scenes.NotBuilt("ArenaScene");
    }
}
