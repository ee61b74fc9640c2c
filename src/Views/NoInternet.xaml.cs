/*
 * Page that App shows as root while offline; it only loads its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoInternet : ContentPage
    {
        public NoInternet()
        {
            InitializeComponent();
        }
    }
}
