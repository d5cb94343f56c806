// Stand-in for Unity Ads (UnityEngine.Advertisements): every video "plays" to its end at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished
    }

    public static class Advertisement
    {
        public static void Show(Action<ShowResult> callback)
        {
            Console.WriteLine("Ad: video played to the end");
            callback?.Invoke(ShowResult.Finished);
        }
    }
}
