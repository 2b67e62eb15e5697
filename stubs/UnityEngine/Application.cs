// Stand-in for UnityEngine.Application, Screen and WWW's URL escaping (the Unity engine is not available
// here): OpenURL and Quit print a line; Quit also tells the host to stop.
using System.Net;

namespace UnityEngine
{
    public static class Application
    {
        public static string streamingAssetsPath
        {
            get { return "StreamingAssets"; }
        }

        public static void OpenURL(string url)
        {
            EngineHost.Print("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.Print("Quit");
        }
    }

    // The screen cameras draw to: a 1080x1920 portrait phone unless the host sets another size.
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public sealed class WWW
    {
        // Form-style escaping, as Unity's WWW.EscapeURL does (spaces become '+').
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
