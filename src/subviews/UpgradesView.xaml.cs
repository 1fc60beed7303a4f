/*
 * Shows the current player's companies two per list row and opens an upgrade dialog for a chosen
 * company. Setting the binding context to a GameState stores it and rebuilds the rows. The view
 * stays disabled while no conjuncture is active (index -1). Rows are rebuilt from scratch on each
 * refresh, including after an upgrade request from a company control.
 */
using manager2020.controls;
using manager2020.dialogs;
using manager2020.models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.subviews
{
    /// <summary>
    /// One list row. Right holds a placeholder company when the player's company count is odd.
    /// </summary>
    public class UpgradeLVCompany
    {
        public Company left { get; set; }
        public Company right { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpgradesView : ContentView
    {
        GameState gameState;
        private System.Collections.ObjectModel.ObservableCollection<UpgradeLVCompany> upCompanies { get; set; }
        private System.Collections.ObjectModel.ObservableCollection<Company> oddcompanies { get; set; }
        private System.Collections.ObjectModel.ObservableCollection<Company> evencompanies { get; set; }

        public UpgradesView()
        {
            InitializeComponent();
            upCompanies = new System.Collections.ObjectModel.ObservableCollection<UpgradeLVCompany>();
        }

        public void UpdateUI()
        {
            if (gameState == null)
                return;

            if (gameState.iConjuncture == -1)
            {
                this.IsEnabled = false;
                return;
            }
            this.IsEnabled = true;

            int i = 0;

            upCompanies.Clear();
            // Steps by two. With five companies the rows are (0,1), (2,3) and (4, placeholder).
            // The placeholder has level -1, so its rate is 0 and its image names are empty.
            for (i = 0; i < gameState.players[gameState.iCurrentPlayer].companies.Count; i = i + 2)
            {
                UpgradeLVCompany upd = new UpgradeLVCompany();
                upd.left = gameState.players[gameState.iCurrentPlayer].companies[i];
                if ((i + 1) < gameState.players[gameState.iCurrentPlayer].companies.Count)
                    upd.right = gameState.players[gameState.iCurrentPlayer].companies[i + 1];
                else
                    upd.right = new Company();
                upCompanies.Add(upd);
            }

            lvUpCompanies.ItemsSource = upCompanies;
        }

        void BindingContext_Changed(object sender, EventArgs e)
        {
            // A context that is not a GameState leaves gameState null, and UpdateUI then returns
            // without touching the rows.
            gameState = this.BindingContext as GameState;
            UpdateUI();
        }

        async void lvUpCompanies_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            UpgradeLVCompany company = e.SelectedItem as UpgradeLVCompany;
            if (company == null)
                return;

            ((ListView)sender).SelectedItem = null;
            // Tapping a row always targets its left company. The selection was cleared above so
            // the same row can fire again, and the resulting null-item event returns early.
            await BuyUpgradeAsync(company.left.id);
        }

        async Task BuyUpgradeAsync(string sId)
        {
            Company company = gameState.GetCompanyById(sId, gameState.iCurrentPlayer);
            if (company == null)
                return;

            await this.Navigation.PushModalAsync(new UpgradeDialog(company, gameState));
        }

        async void OnUpgradeRequestedAsync(object sender, EventArgs e)
        {
            PlayerCompany plcompany = sender as PlayerCompany;
            if (plcompany == null)
                return;

            Company company = plcompany.BindingContext as Company;
            if (company == null)
                return;
            await this.Navigation.PushModalAsync(new UpgradeDialog(company, gameState));
            UpdateUI();
        }
    }
}
