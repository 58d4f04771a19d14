/// <summary>
/// Scene names kept as string constants under Constants.Scenes, so scenes can be loaded by name.
/// </summary>
public static class Constants
{
    public static class Scenes
    {
        public const string home = "Home";
        public const string generator = "Generator";
        public const string postLevel = "PostLevel";
        public const string sceneLoader = "SceneLoader";
    }
}
