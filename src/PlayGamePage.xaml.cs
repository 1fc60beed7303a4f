/*
 * Binds every tab of this page to the view model's game state and opens on the third tab. A modal
 * startup page gets the same state, and closing it rebinds the tabs and reselects that tab.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using manager2020.views;
using manager2020.viewmodels;

namespace manager2020
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayGamePage : TabbedPage
    {
        public PlayGameViewModel viewModel;
        public PlayGamePage(PlayGameViewModel model)
        {
            viewModel = model;
            this.BindingContext = viewModel.gameState;
            InitializeComponent();
            // Children are built by InitializeComponent, so this loop must run after it.
            foreach (Page page in Children)
                page.BindingContext = viewModel.gameState;
            ShowConjTab();
        }

        public void ShowConjTab()
        {
            // Needs at least three tabs, or this index throws.
            CurrentPage = Children[2];
        }

        private async void showStartup()
        {
            MainPage mainPage = new MainPage(this.viewModel.gameState);
            // Runs when the modal page goes away, restoring bindings and tab selection.
            mainPage.Disappearing += (sender, e) => {
                foreach (Page page in this.Children)
                    page.BindingContext = viewModel.gameState;
                this.ShowConjTab();
            };
            await Navigation.PushModalAsync(mainPage);
        }

        void TabbedPage_CurrentPageChanged(object sender, System.EventArgs e)
        {
            int pageIndex = this.viewModel.gameState.iConjuncture;
        }
    }
}
