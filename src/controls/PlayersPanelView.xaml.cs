/*
 * Shows five tappable player images bound to a GameState, hiding inactive players and marking the
 * current one by swapping each image's source. Tapping an image calls ChangePlayer with its
 * zero-based index, which writes iCurrentPlayer on the shared GameState, redraws and raises
 * OnPlayerChanged. When the binding context becomes a GameState, the view subscribes to its
 * OnStateChanged so changes made elsewhere also redraw the panel. UpdateUI re-reads the bound
 * GameState on every call.
 */
using manager2020.models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayersPanelView : ContentView
    {
        GameState gameState;
        public PlayersPanelView()
        {
            InitializeComponent();
            // Each image's tap maps to a fixed zero-based player index, so imgPlayer1 selects
            // index 0 and imgPlayer5 selects index 4.
            imgPlayer1.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { ChangePlayer(0); })
            });
            imgPlayer2.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { ChangePlayer(1); })
            });
            imgPlayer3.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { ChangePlayer(2); })
            });
            imgPlayer4.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { ChangePlayer(3); })
            });
            imgPlayer5.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => { ChangePlayer(4); })
            });
        }

        // Event source: If changing current player (Generated when change player clicked)
        public event EventHandler OnPlayerChanged;

        // DataBingdings: Listen When dataBinding Changed (from Parent class generation)
        private void BindingContext_Changed(object sender, EventArgs e)
        {
            gameState = this.BindingContext as GameState;
            // A context that is not a GameState is ignored and the view keeps its current images.
            if (gameState == null)
            {
                return;
            }

            // Removing before adding keeps a single subscription when the same GameState is bound
            // again, so one state change causes one redraw.
            gameState.OnStateChanged -= OnGameStateChanged;
            gameState.OnStateChanged += OnGameStateChanged;

            this.UpdateUI(); // Invoke due to first initial value
        }

        private void ChangePlayer(int iVal)
        {
            GameState data = this.BindingContext as GameState;
            // A tap on an inactive player changes nothing and raises no event.
            if (!data.players[iVal].Active) // If Player is inactive
            {
                return; // Not allowed
            }

            // The choice is stored on the shared GameState, and the panel redraws before
            // OnPlayerChanged fires, so handlers see the new iCurrentPlayer.
            data.iCurrentPlayer = iVal;
            this.UpdateUI();
            OnPlayerChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnGameStateChanged(object sender, EventArgs e)
        {
            this.UpdateUI();
        }

        public void UpdateUI()
        {
            // Needs a bound GameState with at least five players; each image's visibility follows
            // its player's Active flag.
            GameState data = this.BindingContext as GameState;
            //  Set activeness
            imgPlayer1.IsVisible = data.players[0].Active;
            imgPlayer2.IsVisible = data.players[1].Active;
            imgPlayer3.IsVisible = data.players[2].Active;
            imgPlayer4.IsVisible = data.players[3].Active;
            imgPlayer5.IsVisible = data.players[4].Active;

            //  Show Current Player (with image)
            if (data.iCurrentPlayer == 0)
            {
                // Only the current player's image gets its lit source: with iCurrentPlayer 2, only
                // imgPlayer3 shows player3.png and the rest show their off images, while a value
                // outside 0–4 leaves all five off.
                imgPlayer1.Source = "player1.png";
            }
            else
            {
                imgPlayer1.Source = "player1off.png";
            }

            if (data.iCurrentPlayer == 1)
            {
                imgPlayer2.Source = "player2.png";
            }
            else
            {
                imgPlayer2.Source = "player2off.png";
            }

            if (data.iCurrentPlayer == 2)
            {
                imgPlayer3.Source = "player3.png";
            }
            else
            {
                imgPlayer3.Source = "player3off.png";
            }

            if (data.iCurrentPlayer == 3)
            {
                imgPlayer4.Source = "player4.png";
            }
            else
            {
                imgPlayer4.Source = "player4off.png";
            }

            if (data.iCurrentPlayer == 4)
            {
                imgPlayer5.Source = "player5.png";
            }
            else
            {
                imgPlayer5.Source = "player5off.png";
            }
        }
    }
}
