/*
 * A Xamarin.Forms view carrying one bindable string, AdUnitId, which can be set from XAML or
 * bindings.
 */
using Xamarin.Forms;

namespace MyVTUCSE
{
    public class AdMobView : View
    {
        /// <summary>
        /// Defaults to an empty string and flows one way, from the binding source to this view.
        /// </summary>
        public static readonly BindableProperty AdUnitIdProperty =
            BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobView), string.Empty,
                BindingMode.OneWay);

        public string AdUnitId
        {
            get
            {
                return (string)GetValue(AdUnitIdProperty);
            }

            set
            {
                SetValue(AdUnitIdProperty, value);
            }
        }
    }
}
