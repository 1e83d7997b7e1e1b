// Stand-in for ZXing.Net.Mobile's Forms scanner page and the device camera, which no registry
// serves here. The device stand-in's "scan CODE" is the camera reading CODE; the page hands it on
// as the served ZXing.Net's Result.
using System;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public static class Camera
    {
        internal static event Action<Result> Read;

        public static void Scan(string code) => Read?.Invoke(new Result(code, null, null, BarcodeFormat.CODE_128));
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public bool IsScanning { get; set; } = true;

        public event Action<Result> OnScanResult;

        public ZXingScannerPage()
        {
            Camera.Read += result =>
            {
                if (IsScanning)
                {
                    OnScanResult?.Invoke(result);
                }
            };
        }
    }
}
