/*
 * Lets the user pick one of ten conjunctures by tapping its image and shows details for the chosen
 * one. Each tap writes the chosen index into the bound GameState, and both taps and
 * binding-context changes redraw through UpdateUI.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using manager2020.models;

namespace manager2020.subviews
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConjuncturesView : ContentView
    {

        /// <summary>
        /// Cached view of BindingContext as a GameState; it is null when the context is some other
        /// type.
        /// </summary>
        GameState gameState;

        public ConjuncturesView()
        {
            InitializeComponent();

            // Tap handlers pass zero-based indexes, so imgConjuncture1 maps to 0 and
            // imgConjuncture10 to 9.
            imgConjuncture1.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(0); }) });
            imgConjuncture2.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(1); }) });
            imgConjuncture3.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(2); }) });
            imgConjuncture4.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(3); }) });
            imgConjuncture5.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(4); }) });
            imgConjuncture6.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(5); }) });
            imgConjuncture7.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(6); }) });
            imgConjuncture8.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(7); }) });
            imgConjuncture9.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(8); }) });
            imgConjuncture10.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { SetConj(9); }) });

        }

        /// <summary>
        /// Refreshes the cached state and redraws, so a new context shows its stored selection.
        /// </summary>
        void BindingContext_Changed(object sender, EventArgs e)
        {
            gameState = BindingContext as GameState;
            UpdateUI();
        }

        /// <summary>
        /// Re-reads BindingContext so the write lands on the currently bound GameState.
        /// </summary>
        private void SetConj(int iVal) {
            gameState = BindingContext as GameState;
            gameState.iConjuncture = iVal;
            UpdateUI();
        }

        private void UpdateUI() {
            
            // A null state or a negative index shows the absent panel instead of the details.
            if(gameState == null || gameState.iConjuncture < 0 || gameState.iConjuncture > 10) {
                slConjAbsent.IsVisible = true;
                slConjDetails.IsVisible = false;
            } else {
                slConjAbsent.IsVisible = false;
                slConjDetails.IsVisible = true;
                // The label and file names are one-based. For example, iConjuncture 2 gives "№3"
                // and "k03.png", since {0:00} pads to two digits.
                lblCurrentConj.Text = String.Format("Текущая конъюнктура №{0}", gameState.iConjuncture + 1);
                int i = 0;
               
                imgK.Source = String.Format("k{0:00}.png", gameState.iConjuncture + 1);

                // Images are found by name in gridConj. Only the selected index gets the "on"
                // variant, for example i = 2 gives "konuktura3on.png".
                for (i=0; i<10;i++) {
                    Image img = (Image)this.gridConj.FindByName("imgConjuncture" + (i + 1).ToString());
                    if (i == gameState.iConjuncture)
                    {
                        img.Source = String.Format("konuktura{0}on.png", i + 1);
                    } else {
                        img.Source = String.Format("konuktura{0}.png", i + 1);
                    }

                }

            }
        }

    }
}
