/*
 * Shows the current player's companies and the bank's available companies in two lists, and turns
 * a tap on either list into a buy or sell on the GameState taken from the binding context. A
 * binding-context change and each finished action call UpdateUI, which re-reads both lists from
 * that shared state. Selling opens an action sheet, then either sells to the bank directly or
 * opens a modal page for a sale to another player.
 */
using manager2020.dialogs;
using manager2020.models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.subviews
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class CompaniesView : ContentView
    {
        GameState gameState;
        public CompaniesView()
        {
            InitializeComponent();
        }

        private void BindingContext_Changed(System.Object sender, System.EventArgs e)
        {
            gameState = BindingContext as GameState;
            UpdateUI();
        }

        public void UpdateUI()
        {
            if (gameState == null)
                return;

            // While iConjuncture is -1 the whole view is disabled, and the lists keep whatever
            // sources they had before.
            if (gameState.iConjuncture == -1)
            {
                this.IsEnabled = false;
                return;
            }
            this.IsEnabled = true;
            // The sources are set again on every call, so the list follows whichever player is now
            // current.
            lvPlayerCompanies.ItemsSource = gameState.players[gameState.iCurrentPlayer].companies;
            lvAvailCompanies.ItemsSource = gameState.availableCompanies;
        }
        public delegate void StringArgEventHandler(object sender, StringEventArg args);
        public event StringArgEventHandler OnSellCompanyRequest;

        async void lvPlayerCompanies_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            var c = e.SelectedItem as Company;
            if (c == null)
                return;

            var l = sender as ListView;
            // Clearing the selection lets the same row be tapped again; it fires ItemSelected once
            // more with a null item, which the check above ignores.
            if (l != null)
                l.SelectedItem = null;

            await SellCompanyAsync(c.id);
        }
        async void lvAvailCompanies_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            var c = e.SelectedItem as Company;
            if (c == null)
                return;

            var l = sender as ListView;
            if (l != null)
                l.SelectedItem = null;
            // The purchase happens at once, with no confirmation prompt.
            gameState.BuyCompany(c.id, gameState.iCurrentPlayer);
            this.UpdateUI();
        }
        async System.Threading.Tasks.Task BuyCompanyAsync(string sId)
        {
            bool bYes = await App.Current.MainPage.DisplayAlert("Покупка компании", "Купить?", "Да", "Нет");
            if (bYes)
            {
                gameState.BuyCompany(sId, gameState.iCurrentPlayer);
                this.UpdateUI();
            }
        }
        async System.Threading.Tasks.Task SellCompanyAsync(string sId)
        {
            string selection = await App.Current.MainPage.DisplayActionSheet("Продать компанию?", "Отмена", null, "Продать банку", "Продать игроку");
            // The result is matched against the button texts passed above, so both must stay
            // identical; cancelling or dismissing the sheet matches neither branch and changes
            // nothing.
            if (selection == "Продать банку")
            {
                gameState.SellCompanyToBank(sId, gameState.iCurrentPlayer);
                this.UpdateUI();
            }
            else if (selection == "Продать игроку")
            {
                // Awaiting the push returns once the modal page is shown, so this refresh can run
                // before anything is done on that page.
                await Navigation.PushModalAsync(new SellCompanyPage(gameState, sId));
                this.UpdateUI();
            }
        }
        async void OnSellRequestedAsync(object sender, System.EventArgs e)
        {
            // Handles a sell request from a PlayerCompany control, whose binding context supplies
            // the company.
            var plc = sender as controls.PlayerCompany;
            if (plc == null)
                return;
            var comp = plc.BindingContext as Company;
            if (comp == null)
                return;
            await SellCompanyAsync(comp.id);
            this.UpdateUI();
        }
    }
}
