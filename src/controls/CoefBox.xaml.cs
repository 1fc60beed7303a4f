/*
 * A XAML-defined content view; its constructor only loads the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace manager2020.controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoefBox : ContentView
    {
        public CoefBox()
        {
            InitializeComponent();
        }
    }
}
