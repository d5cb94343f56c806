// Stand-in for a native share sheet (no phone here): prints what would be shared.
using System;

namespace UnityEngine.Sharing
{
    public static class ShareSheet
    {
        public static void Share(string text)
        {
            Console.WriteLine("Share: " + text);
        }
    }
}
