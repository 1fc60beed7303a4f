/*
 * Runs the in-game screen. One GameState is shared as the binding context by every child view, the
 * tab panel, the player bar, the player info and the sell dialog. Tab-panel events pick which of
 * five views is visible, whether the player panel shows, and which title image appears. Player
 * switches, state changes and completed sales all lead to UpdateUI, which refreshes the views that
 * do not refresh themselves. A sell request from the companies view opens the sell dialog and
 * passes it the request's string.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using manager2020.models;

namespace manager2020 {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PlayGamePage2 : ContentPage {
        /// <summary>
        /// This is the same object given to the constructor and bound to every child view, so all
        /// of them read one shared state.
        /// </summary>
        GameState gameState;

        public PlayGamePage2 (GameState state) {
            InitializeComponent ();

            gameState = state;

            viewConj.BindingContext = state;
            viewCompanies.BindingContext = state;
            viewUpgrades.BindingContext = state;
            viewProfits.BindingContext = state;
            viewPlayers.BindingContext = state;
            tabPanel.BindingContext = state;
            PlayerBar.BindingContext = state;
            PlayerInfo.BindingContext = state;

            tabPanel.OnShowCompanies += OnShowCompanies;
            tabPanel.OnShowUpgrades += OnShowUpgrades;
            tabPanel.OnShowConjunctures += OnShowConjunctures;
            tabPanel.OnShowProfits += OnShowProfits;
            tabPanel.OnShowPlayers += OnShowPlayers;

            // Removing the handler before adding it means it is attached once even if it was
            // already subscribed, so one event does not run UpdateUI twice.
            PlayerBar.OnPlayerChanged -= OnPlayerChanged;
            PlayerBar.OnPlayerChanged += OnPlayerChanged;

            gameState.OnStateChanged -= OnGameStateChanged;
            gameState.OnStateChanged += OnGameStateChanged;

            dlgSell.OnSellToPlayer -= OnSellToPlayer;
            dlgSell.OnSellToPlayer += OnSellToPlayer;
            dlgSell.OnSoldToBank -= OnSoldToBank;
            dlgSell.OnSoldToBank += OnSoldToBank;
            dlgSell.BindingContext = state;

            viewCompanies.OnSellCompanyRequest -= OnSellCompanyRequest;
            viewCompanies.OnSellCompanyRequest += OnSellCompanyRequest;
        }

        // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
        // TAB CONTROL
        // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~

        private void OnShowCompanies (object sender, EventArgs e) {
            // The companies, upgrades and profits tabs show the player panel, bar and info. The
            // conjunctures and players tabs hide them.
            PlayerPanel.IsVisible = PlayerInfo.IsVisible = PlayerBar.IsVisible = true;

            // After each tab handler runs, exactly one of the five views is visible.
            viewCompanies.IsVisible = true;
            viewUpgrades.IsVisible = false;
            viewConj.IsVisible = false;
            viewProfits.IsVisible = false;
            viewPlayers.IsVisible = false;

            imgTitle.Source = "title_companies.png";
            // The companies and upgrades views are refreshed when they are shown. The profits view
            // is refreshed only through UpdateUI.
            viewCompanies.UpdateUI ();
        }

        private void OnShowUpgrades (object sender, EventArgs e) {
            PlayerPanel.IsVisible = PlayerInfo.IsVisible = PlayerBar.IsVisible = true;

            viewCompanies.IsVisible = false;
            viewUpgrades.IsVisible = true;
            viewConj.IsVisible = false;
            viewProfits.IsVisible = false;
            viewPlayers.IsVisible = false;

            imgTitle.Source = "title_upgrades.png";
            viewUpgrades.UpdateUI ();
        }

        private void OnShowConjunctures (object sender, EventArgs e) {
            PlayerPanel.IsVisible = PlayerInfo.IsVisible = PlayerBar.IsVisible = false;

            viewCompanies.IsVisible = false;
            viewUpgrades.IsVisible = false;
            viewConj.IsVisible = true;
            viewProfits.IsVisible = false;
            viewPlayers.IsVisible = false;

            imgTitle.Source = "title_conj.png";
            // conjunctures UI updates itself
        }

        private void OnShowProfits (object sender, EventArgs e) {
            PlayerPanel.IsVisible = PlayerInfo.IsVisible = PlayerBar.IsVisible = true;

            viewCompanies.IsVisible = false;
            viewUpgrades.IsVisible = false;
            viewConj.IsVisible = false;
            viewProfits.IsVisible = true;
            viewPlayers.IsVisible = false;

            imgTitle.Source = "title_profit.png";
        }

        private void OnShowPlayers (object sender, EventArgs e) {
            PlayerPanel.IsVisible = PlayerInfo.IsVisible = PlayerBar.IsVisible = false;

            viewCompanies.IsVisible = false;
            viewUpgrades.IsVisible = false;
            viewConj.IsVisible = false;
            viewProfits.IsVisible = false;
            viewPlayers.IsVisible = true;

            imgTitle.Source = "title_players.png";
        }

        private void OnPlayerChanged (object sender, EventArgs e) {
            UpdateUI ();
        }

        private void OnGameStateChanged (object sender, EventArgs e) {
            UpdateUI ();
        }

        /// <summary>
        /// This is the one refresh path for player switches, state changes and sales. The players
        /// view is not refreshed here.
        /// </summary>
        private void UpdateUI () {
            PlayerInfo.UpdateUI ();
            viewCompanies.UpdateUI ();
            viewUpgrades.UpdateUI ();
            viewProfits.UpdateUI ();
            // conjunctures UI updates itself
            // selling dialog updates itself
        }

        /// <summary>
        /// The support page is pushed modally only when the user picks the confirm button.
        /// Cancelling does nothing.
        /// </summary>
        async private void SupportButton_ClickedAsync (object sender, EventArgs e) {
            bool answer = await DisplayAlert ("Помощь", "Здравствуйте! Если у вас возникли вопросы или пожелания, вы можете адресовать их нашей технической поддержке.", "Отправить письмо", "Отмена");

            if (answer) {
                await Navigation.PushModalAsync (new dialogs.SupportPage ());
            }
        }

        private void btnDialogCancel_Clicked (object sender, EventArgs e) {
            HideDialogFrame ();
        }

        private void ShowDialogFrame () {
        }

        private void HideDialogFrame () {
            // Both dialogs and both of their layouts are hidden together, whichever one was open.
            dlgSelectPlayer.IsVisible = dlgSell.IsVisible = false;
            slSelectPlayer.IsVisible = slSell.IsVisible = false;
        }

        // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
        // DIALOGS
        // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~

        private void OnSoldToBank (object sender, EventArgs e) {
            // A sale to the bank closes the frame and then refreshes. A sale to a player only
            // refreshes, so the sell dialog stays visible.
            HideDialogFrame ();
            UpdateUI ();
        }

        private void OnSellToPlayer (object sender, EventArgs e) {
            UpdateUI ();
        }

        void OnSellCompanyRequest (object sender, StringEventArg e) {
            ShowDialogFrame ();
            // The layout and the dialog are made visible before Sell gets the string, so the
            // dialog is already on screen when it fills in.
            slSell.IsVisible = dlgSell.IsVisible = true;
            dlgSell.Sell (e.Val);
        }

        void OnSellToPlayerRequest (string sCompanyId) {
            ShowDialogFrame ();
            // This shows the player-selection dialog and its layout. The company argument is not
            // passed anywhere in this body.
            slSelectPlayer.IsVisible = dlgSelectPlayer.IsVisible = true;
        }
    }
}
