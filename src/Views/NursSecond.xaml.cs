/*
 * Fills subjectList with four subject rows, each a MasterPageItem naming a title and the page type
 * to open, and pushes a newly created page of the tapped row's type.
 */
using System;
using System.Collections.Generic;
using MyVTUCSE.Model;
using MyVTUCSE.subject.Second;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NursSecond : ContentPage
    {
        public NursSecond()
        {
            // Has to precede the ItemsSource line, because the XAML load is what sets subjectList.
            InitializeComponent();

            // One row a subject page of this semester, showing that page's own Title.
            subjectList.ItemsSource = new List<MasterPageItem>
            {
                new MasterPageItem() { Title = "ENGINEERING MATHEMATICS II", TargetType = typeof(math2) },
                new MasterPageItem() { Title = "ENGINEERING CHEMISTRY", TargetType = typeof(chemistry) },
                new MasterPageItem() { Title = "PROGRAMMING IN C AND DATA STRUCTURES", TargetType = typeof(DownloadPage) },
                new MasterPageItem() { Title = "BASIC ELECTRONICS ENGINEERING", TargetType = typeof(electronics) },
            };
        }

        /// <summary>
        /// Async void, as this event handler must be; an exception from PushAsync goes to the UI
        /// thread's context, not to a caller.
        /// </summary>
        private async void OnSubjectTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (MasterPageItem)e.Item;
            await Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));
        }
    }
}
