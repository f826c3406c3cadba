/// <summary>
/// Singleton that holds UI text strings as static fields, with the main-menu labels grouped in a
/// nested static class.
/// </summary>
public class Language : Singleton<Language>
{
    public static string Close = "Close";

    public static class MainMenu
    {
        public static string Play = "Play";
        public static string Debug = "Debug";
        public static string Options = "Options";
        public static string About = "About";
        public static string Quit = "Quit";
    }
}
