/*
 * Code-behind for a page that binds to itself and, when its tap handler runs, opens the privacy
 * policy address outside the app.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyandPolicy : ContentPage
    {
        public PrivacyandPolicy()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so XAML bindings resolve against this page's own
            // members.
            BindingContext = this;
        }
        void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("http://policy-host.example/privacy/"));
        }

    }
}
