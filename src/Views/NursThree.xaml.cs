/*
 * Offers six subjects as MasterPageItem rows in subjectList. Tapping one creates an instance of
 * its TargetType through Activator and pushes it, so every tap opens a fresh page rather than one
 * kept from before.
 */
using System;
using System.Collections.Generic;
using MyVTUCSE.Model;
using MyVTUCSE.subject.Third;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NursThree : ContentPage
    {
        public NursThree()
        {
            // Loads the XAML that creates subjectList, which the next statement needs.
            InitializeComponent();

            // One row a subject page of this semester, showing that page's own Title.
            subjectList.ItemsSource = new List<MasterPageItem>
            {
                new MasterPageItem() { Title = "ENGINEERING MATHEMATICS-III", TargetType = typeof(math3) },
                new MasterPageItem() { Title = "Analog and Digital Electronics", TargetType = typeof(ade) },
                new MasterPageItem() { Title = "Data Structures and Applications", TargetType = typeof(DataStructuresPage) },
                new MasterPageItem() { Title = "Computer Organization", TargetType = typeof(ComputerOrganizationPage) },
                new MasterPageItem() { Title = "Unix and Shell Programming", TargetType = typeof(unix) },
                new MasterPageItem() { Title = "Discrete Mathematical structures", TargetType = typeof(dms) },
            };
        }

        private async void OnSubjectTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped row's bound item; the cast depends on ItemsSource holding only
            // MasterPageItem objects.
            var item = (MasterPageItem)e.Item;
            await Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));
        }
    }
}
