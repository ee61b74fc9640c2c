/*
 * Sets the root page from network state: the constructor shows NoInternet when offline and
 * MainPage otherwise. OnStart subscribes to connectivity changes so the root page is swapped
 * whenever the connection drops or returns.
 */
using Xamarin.Forms;
using System.Timers;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using MyVTUCSE.Views;

namespace MyVTUCSE
{
    public partial class App : Application
    { 

        public App()
        {
            InitializeComponent();

            if (!CrossConnectivity.Current.IsConnected)
            {
                MainPage = new NoInternet();
            }
            else
            {
                MainPage = new MainPage();
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            base.OnStart();

            CrossConnectivity.Current.ConnectivityChanged += HandleConnectivityChanged;
        }

        void HandleConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Checking the current page's type keeps a page already on screen from being rebuilt
            // when an event repeats the same state.
            var type = MainPage.GetType();
            if (e.IsConnected && type != typeof(MainPage))
            {
                MainPage = new MainPage();
            }

            if(!e.IsConnected && type != typeof(NoInternet))
                MainPage = new NoInternet();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
