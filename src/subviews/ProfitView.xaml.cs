/*
 * Shows the current player's companies and income from a GameState taken from the binding context,
 * and lets the user flip a company's bUpgrading flag and pick a multiplier step. Every change goes
 * through UpdateUI, which re-reads the shared gameState. Selecting a list row and a
 * PlayerCompany's disable request both run the same confirm-then-toggle logic.
 */
using manager2020.controls;
using manager2020.models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.subviews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfitView : ContentView
    {
        GameState gameState = null;


        public ProfitView()
        {
            InitializeComponent();
        }

        private void BindingContext_Changed(object sender, EventArgs e)
        {
            // gameState is null when the context is not a GameState, and UpdateUI then does
            // nothing.
            gameState = BindingContext as GameState;
            UpdateUI();
        }


        public void UpdateUI()
        {
            if (gameState == null)
                return;

            // Clearing first makes the ListView rebind even though the same collection is assigned
            // again, so toggled companies redraw.
            lvCompanies.ItemsSource = null;
            lvCompanies.ItemsSource = gameState.players[gameState.iCurrentPlayer].companies;

            lblTotalIncome.Text = String.Format("{0} MP", gameState.players[gameState.iCurrentPlayer].Income * gameState.dIncomeMultiplier);
            // If this value differs from the slider's, OnSliderValueChanged fires and calls
            // UpdateUI once more.
            sliderCoef.Value = gameState.iCurrentMultiplier;
        }


        async void lvCompanies_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as Company;
            if (item == null)
                return;

            // Clearing the selection lets the same row be tapped again; it re-raises this event
            // with a null item, which the check above ignores.
            var listView = sender as ListView;
            if (listView != null)
                listView.SelectedItem = null;

            if (!item.bUpgrading)
            {
                if (await Application.Current.MainPage.DisplayAlert("Отключить предприятие", "Отключить?", "Да", "Нет"))
                {
                    item.bUpgrading = true;
                    UpdateUI();
                }
            }
            else
            {
                if (await Application.Current.MainPage.DisplayAlert("Включить предприятие", "Включить?", "Да", "Нет"))
                {
                    item.bUpgrading = false;
                    UpdateUI();
                }
            }
        }

        void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Snaps the slider to a whole step, e.g. 1.6 becomes 2; Math.Round rounds halves to
            // even, so 0.5 gives 0 and 1.5 gives 2.
            double newStep = Math.Round(e.NewValue / 1.0) * 1.0;

            // Steps other than 0, 1 or 2 leave iCurrentMultiplier unchanged.
            switch (newStep)
            {
                case 0:
                    gameState.iCurrentMultiplier = 0;
                    break;
                case 1:
                    gameState.iCurrentMultiplier = 1;
                    break;
                case 2:
                    gameState.iCurrentMultiplier = 2;
                    break;
            }
            UpdateUI();
        }

        async void OnDisableRequestedAsync(object sender, EventArgs e)
        {
            PlayerCompany pc = sender as PlayerCompany;
            if (pc == null)
                return;

            // The control's BindingContext is expected to be the Company it shows.
            Company c = pc.BindingContext as Company;
            if (c == null)
                return;

            if (!c.bUpgrading)
            {
                if (await Application.Current.MainPage.DisplayAlert("Отключить предприятие", "Отключить?", "Да", "Нет"))
                {
                    c.bUpgrading = true;
                    UpdateUI();
                }
            }
            else
            {
                if (await Application.Current.MainPage.DisplayAlert("Включить предприятие", "Включить?", "Да", "Нет"))
                {
                    c.bUpgrading = false;
                    UpdateUI();
                }
            }
        }
    }
}
