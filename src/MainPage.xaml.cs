/*
 * Builds the drawer menu of a master-detail page and swaps the detail pane when an entry is
 * picked. The constructor fills menuList with five MasterPageItem entries, binds them to the
 * drawer's list and opens NursFirst as the first detail. OnMenuItemSelected reads the chosen
 * entry's TargetType, creates that page and wraps it in a new NavigationPage.
 */
using System;
using System.Collections.Generic;
using MyVTUCSE.Model;
using MyVTUCSE.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public List<MasterPageItem> menuList { get; set; }

        public MainPage()
        {
            InitializeComponent();

            menuList = new List<MasterPageItem>();
            // Adding menu items to menuList
            var homePage = new MasterPageItem() { Icon = "First.png", Title = "Sem Notes", TargetType = typeof(NursFirst) };
            var page2 = new MasterPageItem() { Icon = "Second.png", Title = "Sem Notes", TargetType = typeof(NursSecond), };
            var page3 = new MasterPageItem() { Icon = "third.png", Title = "Sem Notes", TargetType = typeof(NursThree), };
            var page4 = new MasterPageItem() { Icon = "fort.png", Title = "Sem Notes", TargetType = typeof(Nurs4), };
            var Privacy = new MasterPageItem() { Icon = "Policy.png", Title = "Privacy and Policy", TargetType = typeof(PrivacyandPolicy) };
            // Add order sets drawer order, and the four entries titled alike differ only by icon.
            menuList.Add(homePage);
            menuList.Add(page2);
            menuList.Add(page3);
            menuList.Add(page4);
            menuList.Add(Privacy);

            // Setting our list to be ItemSource for ListView in MainPage.xaml
            navigationDrawerList.ItemsSource = menuList;

            // Initial navigation, this can be used for our home page
            Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(NursFirst)));
            BindingContext = new { Image = "Drawer.jpg", Footer = "Welcome to VTU Notes" };
        }

        private void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = ((MasterPageItem)e.SelectedItem);
            Type page = item.TargetType;
            // A fresh instance is made on each pick, so target pages need a public parameterless
            // constructor and start with a new navigation stack.
            Detail = new NavigationPage((Page)Activator.CreateInstance(page));
            // Closes the drawer so the new detail page is visible.
            IsPresented = false;
        }
    }
}
