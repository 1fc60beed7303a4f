/*
 * Shows a company as a tappable view whose Allow flags decide which single request event a tap on
 * its image raises. A separate handler, run when the bound data changes, sets whether the
 * upgrading image is visible from the bound company's upgrading state.
 */
using System;

using manager2020.models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerCompany : ContentView
    {
        #region Properties

        /// <summary>
        /// At most one event fires per tap, in the order sell, upgrade, disable.
        /// </summary>
        public bool AllowSell { get; set; }
        public bool AllowUpgrade { get; set; }
        public bool AllowDisable { get; set; }
        /// <summary>
        /// Read only when the binding context changes, so changing it later takes effect only at
        /// the next rebind.
        /// </summary>
        public bool CheckIsUpgrading { get; set; }

        #endregion Properties

        #region Events

        public event EventHandler OnSellRequested;
        public event EventHandler OnUpgradeRequested;
        public event EventHandler OnDisableRequested;

        #endregion Events

        #region Constructors

        public PlayerCompany()
        {
            // All flags start false, so a tap raises nothing until a caller enables one.
            AllowSell = false;
            AllowUpgrade = false;
            AllowDisable = false;

            CheckIsUpgrading = false;

            InitializeComponent();
            imgAvail0.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnTouchCompany()) });
        }

        #endregion Constructors

        #region Methods

        private void BindingContext_Changed(object sender, EventArgs e)
        {
            Company c = BindingContext as Company;

            if (CheckIsUpgrading)
            {
                // Hidden when the context is null or not a Company.
                imgUpgrading0.IsVisible = c != null && c.bUpgrading;
            }
            else
            {
                imgUpgrading0.IsVisible = false;
            }
        }

        private async void OnTouchCompany()
        {
            if (BindingContext is Company)
            {
                // For example, with AllowSell and AllowUpgrade both true, only OnSellRequested is
                // raised.
                if (AllowSell)
                    OnSellRequested?.Invoke(this, EventArgs.Empty);
                else if (AllowUpgrade)
                    OnUpgradeRequested?.Invoke(this, EventArgs.Empty);
                else if (AllowDisable)
                    OnDisableRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Methods
    }
}
