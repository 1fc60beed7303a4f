/*
 * Hosts a page bound to the given ConjuncturePageViewModel, which is also kept in a field, and
 * turns a tapped button's caption into a number.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using manager2020.viewmodels;


namespace manager2020
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConjuncturePage : ContentPage
	{
        private ConjuncturePageViewModel viewModel;
		public ConjuncturePage (ConjuncturePageViewModel model)
		{
			InitializeComponent ();
            this.BindingContext = viewModel = model;            
        }
        void btnConjuncture_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            // -1 is kept only when the caption is null or empty; otherwise TryParse overwrites it,
            // so "3" gives 3 and a caption of "x" gives 0.
            int iconjuncture=-1;
            if (!String.IsNullOrEmpty(button.Text) )
            {
                int.TryParse(button.Text, out iconjuncture);
            }
        }

        void btnConjuncture1_Clicked(object sender, EventArgs e)
        {

        }
    }
}
