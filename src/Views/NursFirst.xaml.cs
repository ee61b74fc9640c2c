/*
 * Binds five MasterPageItem rows, each a title and a page type, to subjectList. On a tap, it
 * creates the row's page type by reflection and pushes it onto this page's navigation stack.
 */
using System;
using System.Collections.Generic;
using MyVTUCSE.Model;
using MyVTUCSE.subject.First;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NursFirst : ContentPage
    {
        public NursFirst()
        {
            InitializeComponent();

            // One row a subject page of this semester, showing that page's own Title.
            subjectList.ItemsSource = new List<MasterPageItem>
            {
                new MasterPageItem() { Title = "ENGINEERING MATHEMATICS-I", TargetType = typeof(math1) },
                new MasterPageItem() { Title = "ENGINEERING PHYSICS", TargetType = typeof(physics) },
                new MasterPageItem() { Title = "CIVIL ENGINEERING", TargetType = typeof(civil) },
                new MasterPageItem() { Title = "MECHANICAL ENGINEERING", TargetType = typeof(mech) },
                new MasterPageItem() { Title = "ELECTRICAL ENGINEERING", TargetType = typeof(electrical) },
            };
        }

        private async void OnSubjectTapped(object sender, ItemTappedEventArgs e)
        {
            // e.Item is the tapped row's bound object, so the cast holds only while ItemsSource
            // carries nothing but MasterPageItem values; each tap makes a fresh page.
            var item = (MasterPageItem)e.Item;
            await Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));
        }
    }
}
