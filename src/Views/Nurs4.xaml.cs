/*
 * Lists one semester's subjects in subjectList and opens the page of the tapped one. The
 * constructor binds a fixed set of MasterPageItem rows, each pairing a title with a page type, and
 * the tap handler builds that type and pushes it.
 */
using System;
using System.Collections.Generic;
using MyVTUCSE.Model;
using MyVTUCSE.subject.Forth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Nurs4 : ContentPage
    {
        public Nurs4()
        {
            // Runs first, since subjectList exists only once the XAML is loaded.
            InitializeComponent();

            // One row a subject page of this semester, showing that page's own Title.
            subjectList.ItemsSource = new List<MasterPageItem>
            {
                new MasterPageItem() { Title = "Engineering Mathematics - IV", TargetType = typeof(math4) },
                new MasterPageItem() { Title = "Object Oriented Programming with JAVA", TargetType = typeof(oopwithjava) },
                new MasterPageItem() { Title = "Design and Analysis of Algorithms", TargetType = typeof(AlgorithmsDownloadPage) },
                new MasterPageItem() { Title = "Microprocessors and microcontrollers", TargetType = typeof(MicroprocessorPage) },
                new MasterPageItem() { Title = "Software Engineering", TargetType = typeof(se) },
                new MasterPageItem() { Title = "Data communications", TargetType = typeof(DataCommunicationsPage) },
            };
        }

        private async void OnSubjectTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (MasterPageItem)e.Item;
            // Builds a new page on every tap through the type's public parameterless constructor,
            // so nothing from an earlier visit carries over; a type that is not a Page fails the
            // cast.
            await Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));
        }
    }
}
