// Stand-in for ZXing.Net.Mobile's Android side, which no registry serves here: Platform.Init and
// the hand-over of the camera permission's answer, which it prints.
using System;

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        // The real one registers the scanner's renderer; the scanner stand-in needs none.
        public static void Init() { }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            for (var i = 0; i < permissions.Length; i++)
            {
                Console.WriteLine($"[zxing] {permissions[i]}: {grantResults[i]}");
            }
        }
    }
}
