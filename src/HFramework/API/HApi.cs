namespace HFramework.API
{
    /// <summary>
    /// Entry point to the framework's services. Each is null until the program's start sets it;
    /// the game then runs without it.
    /// </summary>
    public static class HApi
    {
        public static GameplayService Gameplay { get; set; }
        public static UtilsService Utils { get; set; }
        public static DevelopmentService Development { get; set; }
    }
}
