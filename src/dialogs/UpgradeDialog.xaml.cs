/*
 * A modal page for choosing one of five upgrade levels for a company, or cancelling. Taps on the
 * five level images each pass a fixed index, zero to four, to the game state's upgrade call and
 * then close the modal, while the cancel image closes it without changing anything.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using manager2020.controls;
using manager2020.models;
namespace manager2020.dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpgradeDialog : ContentPage
    {
        Company currentCompany;
        GameState gameState;
        public UpgradeDialog(Company company, GameState state)
        {
            currentCompany = company;
            gameState = state;
            // This must run before the tap recognizers are attached, because it assigns the named
            // image fields, which are null until then.
            InitializeComponent();
            // Each lambda captures a literal index, so tapping imgUpgr3 always requests level 3.
            imgUpgr0.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnUpgradeCompany(0)) });
            imgUpgr1.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnUpgradeCompany(1)) });
            imgUpgr2.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnUpgradeCompany(2)) });
            imgUpgr3.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnUpgradeCompany(3)) });
            imgUpgr4.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnUpgradeCompany(4)) });
            imgUpgrCancel.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnCancel()) });
        }
        private async void OnUpgradeCompany(int iLevel)
        {
            gameState.UpgradeCompany(currentCompany, iLevel);
            await Navigation.PopModalAsync();
        }

        private async void OnCancel()
        {
            await Navigation.PopModalAsync();
        }
    }
}
