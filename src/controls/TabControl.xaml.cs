/*
 * A tab bar that turns taps on five images into tab selection: each accepted tap hides the tapped
 * image, shows the other four and raises the matching event. The game state comes from the binding
 * context, and taps do nothing until it is a GameState. While its iConjuncture is negative, only
 * the conjunctures tab responds.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using manager2020.models;
namespace manager2020.controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabControl : ContentView
    {
        /// <summary>
        /// Stays null until the binding context is a GameState, and every Show method returns early
        /// while it is null.
        /// </summary>
        GameState gameState;
        /// <summary>
        /// Each event is raised only after the images are updated, with this control as sender and
        /// EventArgs.Empty.
        /// </summary>
        public event EventHandler OnShowCompanies;
        public event EventHandler OnShowUpgrades;
        public event EventHandler OnShowConjunctures;
        public event EventHandler OnShowProfits;
        public event EventHandler OnShowPlayers;

        public TabControl()
        {
            // Must run first, because the image fields used below are created here.
            InitializeComponent();
            // Each recognizer runs a Command that calls the matching Show method, so every tap
            // goes through that method's checks.
            imgCompaniesoff.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(
                    () => { ShowCompanies(); }
                )
            });
            imgUpgradesoff.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(
                    () => { ShowUpgrades(); }
                )
            });
            imgConjoff.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(
                    () => { ShowConjunctures(); }
                )
            });
            imgProfitoff.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(
                    () => { ShowProfits(); }
                )
            });
            imgPlayersoff.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(
                    () => { ShowPlayers(); }
                )
            });
        }
        private void BindingContext_Changed(object sender, EventArgs e)
        {
            // The "as" cast gives null for any other context type, which makes every tab ignore
            // taps again.
            gameState = BindingContext as GameState;
        }
        private void ShowCompanies()
        {
            if (gameState == null) { return; }
            // A negative iConjuncture blocks this tab, as it also blocks the upgrades, profits and
            // players tabs.
            if (gameState.iConjuncture < 0) { return; }
            // Exactly one image is hidden after any accepted tap. For example, tapping companies
            // hides its image and shows the other four.
            imgCompaniesoff.IsVisible = false;
            imgUpgradesoff.IsVisible = true;
            imgConjoff.IsVisible = true;
            imgProfitoff.IsVisible = true;
            imgPlayersoff.IsVisible = true;
            // With no subscribers the event is null, so this check keeps the raise from throwing.
            if (OnShowCompanies != null)
            {
                OnShowCompanies(this, EventArgs.Empty);
            }
        }
        private void ShowUpgrades()
        {
            if (gameState == null) { return; }
            if (gameState.iConjuncture < 0) { return; }
            imgCompaniesoff.IsVisible = true;
            imgUpgradesoff.IsVisible = false;
            imgConjoff.IsVisible = true;
            imgProfitoff.IsVisible = true;
            imgPlayersoff.IsVisible = true;
            if (OnShowUpgrades != null)
            {
                OnShowUpgrades(this, EventArgs.Empty);
            }
        }
        private void ShowConjunctures()
        {
            // This tab has no iConjuncture check, so it still responds while iConjuncture is
            // negative.
            if (gameState == null) { return; }
            imgCompaniesoff.IsVisible = true;
            imgUpgradesoff.IsVisible = true;
            imgConjoff.IsVisible = false;
            imgProfitoff.IsVisible = true;
            imgPlayersoff.IsVisible = true;
            if (OnShowConjunctures != null)
            {
                OnShowConjunctures(this, EventArgs.Empty);
            }
        }
        private void ShowProfits()
        {
            if (gameState == null) { return; }
            if (gameState.iConjuncture < 0) { return; }
            imgCompaniesoff.IsVisible = true;
            imgUpgradesoff.IsVisible = true;
            imgConjoff.IsVisible = true;
            imgProfitoff.IsVisible = false;
            imgPlayersoff.IsVisible = true;
            if (OnShowProfits != null)
            {
                OnShowProfits(this, EventArgs.Empty);
            }
        }
        private void ShowPlayers()
        {
            if (gameState == null) { return; }
            if (gameState.iConjuncture < 0) { return; }
            imgCompaniesoff.IsVisible = true;
            imgUpgradesoff.IsVisible = true;
            imgConjoff.IsVisible = true;
            imgProfitoff.IsVisible = true;
            imgPlayersoff.IsVisible = false;
            if (OnShowPlayers != null)
            {
                OnShowPlayers(this, EventArgs.Empty);
            }
        }
    }
}
