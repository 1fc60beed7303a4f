using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using manager2020.models;

namespace manager2020.controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellDialog : ContentView
    {
        GameState gameState;

        // input parameters
        String sCompanyId;

        // event that will fire when the button is tapped
        public event EventHandler OnSellToPlayer;
        public event EventHandler OnSoldToBank;

        public SellDialog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Only stores the id; buttons act on it later.
        /// </summary>
        public void Sell(String sId)
        {
            sCompanyId = sId;
        }


        private void BindingContext_Changed(object sender, EventArgs e)
        {
            // get data context for the whole dialog
            gameState = BindingContext as GameState;
        }



        void btnSellToBank_Clicked(object sender, EventArgs e)
        {
            // Needs Sell to have been called and the BindingContext to be a GameState; the company
            // is sold on behalf of the current player.
            gameState.SellCompanyToBank(sCompanyId, gameState.iCurrentPlayer);
            // bubble the event up to the parent
            OnSoldToBank?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike the bank sale, no game state changes here; the parent handles the sale.
        /// </summary>
        void btnSellToPlayer_Clicked(object sender, EventArgs e)
        {
            // bubble the event up to the parent
            OnSellToPlayer?.Invoke(this, EventArgs.Empty);
        }




    }
}
