/*
 * Modal page that lets the current player sell a company to another active player. The constructor
 * shows one row for each active seat other than the current player's and fills in that player's
 * name. Each row's button passes its zero-based seat index to Sell. Sell asks for confirmation,
 * calls GameState.SellCompanyToPlayer with the company id and both seat indices, then closes the
 * modal. A parameterless constructor builds a single-button page in code instead of loading the
 * XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using manager2020.models;

namespace manager2020.dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellCompanyPage : ContentPage
    {
        GameState gameState;
        /// <summary>
        /// Company id, passed unchanged to SellCompanyToPlayer.
        /// </summary>
        string sId;

        public SellCompanyPage(GameState state, string companyId)
        {
            this.gameState = state;
            this.sId = companyId;
            InitializeComponent();

            // A row is hidden for inactive players and for the seller. With iCurrentPlayer 2,
            // grid3 stays hidden even if player 3 is active. Indices 0 to 4 are read, so players
            // needs at least five entries.
            grid1.IsVisible = state.players[0].Active && this.gameState.iCurrentPlayer != 0;
            // The name is filled in for every active player, including the seller, whose row is
            // hidden.
            if (state.players[0].Active == true)
            {
                entryPlayer1.Text = state.players[0].Name;
            }
            grid2.IsVisible = state.players[1].Active && this.gameState.iCurrentPlayer != 1;
            if (state.players[1].Active == true)
            {
                entryPlayer2.Text = state.players[1].Name;
            }
            grid3.IsVisible = state.players[2].Active && this.gameState.iCurrentPlayer != 2;
            if (state.players[2].Active == true)
            {
                entryPlayer3.Text = state.players[2].Name;
            }
            grid4.IsVisible = state.players[3].Active && this.gameState.iCurrentPlayer != 3;
            if (state.players[3].Active == true)
            {
                entryPlayer4.Text = state.players[3].Name;
            }
            grid5.IsVisible = state.players[4].Active && this.gameState.iCurrentPlayer != 4;
            if (state.players[4].Active == true)
            {
                entryPlayer5.Text = state.players[4].Name;
            }
        }

        void btnPlayer1_Clicked(object sender, EventArgs e)
        {
            this.Sell(0);
        }

        void btnPlayer2_Clicked(object sender, EventArgs e)
        {
            this.Sell(1);
        }

        void btnPlayer3_Clicked(object sender, EventArgs e)
        {
            this.Sell(2);
        }

        void btnPlayer4_Clicked(object sender, EventArgs e)
        {
            this.Sell(3);
        }

        void btnPlayer5_Clicked(object sender, EventArgs e)
        {
            this.Sell(4);
        }

        /// <summary>
        /// iPlayer is the buyer's zero-based seat and iCurrentPlayer is the seller.
        /// </summary>
        async void Sell(int iPlayer)
        {
            if (await DisplayAlert("Продажа игроку", "Продать?", "Да", "Нет"))
            {
                this.gameState.SellCompanyToPlayer(this.sId, this.gameState.iCurrentPlayer, iPlayer);
            }
            // Runs after both "Да" and "Нет", so one choice always closes the page.
            await Navigation.PopModalAsync();
        }

        async void btnCancel_ClickedAsync(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// No InitializeComponent or game state here; only the button below makes up the page.
        /// </summary>
        public SellCompanyPage()
        {
            var stackLayout = new StackLayout();
            var button = new Button
            {
                Text = "Нажми!",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                BorderWidth = 1,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            button.Clicked += OnButtonClicked;
            stackLayout.Children.Add(button);
            Content = stackLayout;
        }

        /// <summary>
        /// Only changes the clicked button's text and colour; game state is not touched.
        /// </summary>
        void OnButtonClicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            button.Text = "Нажато!";
            button.BackgroundColor = Color.Red;
        }
    }
}
