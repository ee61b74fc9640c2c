/*
 * Holds the ad unit id for binding. Test overwrites it by runtime platform and keeps the initial
 * value on platforms other than iOS and Android.
 */
using Xamarin.Forms;

namespace MyVTUCSE
{
    public class MainPageViewModel : BindableObject
    {
        public string AdUnitId { get; set; } = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

        public void Test()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                AdUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                AdUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
            }
        }
    }
}
