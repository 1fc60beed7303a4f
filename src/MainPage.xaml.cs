/*
 * Runs the start screen where up to five player slots are switched on, named and then turned into
 * the shared GameState before the game starts. Each slot has a switch, a name entry and images.
 * swPlayer_Toggled shows or hides a slot's controls and enables the start controls once at least
 * two slots are on. updateUI turns a slot's switch on when its entry has text. The bToggling flag
 * stops updateUI from reacting while swPlayer_Toggled is writing entry text. btnStartGame_Clicked
 * copies the switches and names into gameState, picks the first active slot as current player and
 * calls App.Start.
 */
using manager2020.viewmodels;
using manager2020.models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace manager2020
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Set as the page's BindingContext, so XAML bindings resolve against it.
        /// </summary>
        private MainPageViewModel viewModel;
        /// <summary>
        /// The same GameState object is handed to the version dialog and filled in when the game
        /// starts.
        /// </summary>
        private GameState gameState;

        /// <summary>
        /// True only while swPlayer_Toggled runs, so updateUI does not react to the entry text it
        /// writes.
        /// </summary>
        private bool bToggling;

        public MainPage(GameState state)
        {
            gameState = state;
            // The view model is bound before InitializeComponent, so bindings resolve against it
            // when the XAML loads.
            BindingContext = viewModel = new MainPageViewModel(gameState);

            // The named controls used below only exist after InitializeComponent, so the gesture
            // recognizers must be added after this call.
            InitializeComponent();

            // Tapping a player's off image flips the matching switch, which raises that switch's
            // Toggled event.
            imgPlayer1off.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(()=>
                {
                    swPlayer1.IsToggled = !swPlayer1.IsToggled;
                })
            });
            imgPlayer2off.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    swPlayer2.IsToggled = !swPlayer2.IsToggled;
                })
            });
            imgPlayer3off.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    swPlayer3.IsToggled = !swPlayer3.IsToggled;
                })
            });
            imgPlayer4off.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    swPlayer4.IsToggled = !swPlayer4.IsToggled;
                })
            });
            imgPlayer5off.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    swPlayer5.IsToggled = !swPlayer5.IsToggled;
                })
            });

            // Tapping the title opens an external web page in the platform's handler.
            imgTitle.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(()=>
                {
                    var uriBuilder = new System.UriBuilder("https://boardgame-home.example/");
                    Device.OpenUri(uriBuilder.Uri);
                })
            });

            // Tapping the start image runs the same code as the start button, with null sender and
            // args, which that handler never reads.
            imgStartGame.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    btnStartGame_Clicked(null, null);
                })
            });

            imgSelectVersion.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(()=>
                {
                    OnSelectVersion();
                })
            });
        }

        /// <summary>
        /// Opens the version selector as a modal page that shares this page's GameState.
        /// </summary>
        async void OnSelectVersion()
        {
            await Navigation.PushModalAsync(new dialogs.SelectGameVersion(gameState));
        }

        /// <summary>
        /// Clears the ListView selection half a second after a tap, so a row flashes as selected
        /// and can be tapped again. Taps with no item are ignored.
        /// </summary>
        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            await Task.Delay(500);

            var contactsList = sender as ListView;
            if (contactsList != null)
                contactsList.SelectedItem = null;
        }

        /// <summary>
        /// Fills players 0 to 4 from the five slots in order. A slot that is on but has an empty
        /// name gets a fixed default name. iCurrentPlayer starts at -1 and takes the first slot
        /// that is on: with only switches 2 and 4 on, it becomes 1. If no switch is on, it stays
        /// -1.
        /// </summary>
        async void btnStartGame_Clicked(object sender, System.EventArgs e)
        {
            gameState.iCurrentPlayer = -1;

            gameState.players[0].Active = swPlayer1.IsToggled;
            gameState.players[0].Name = entryPlayer1.Text;
            if (gameState.players[0].Active && string.IsNullOrEmpty(gameState.players[0].Name))
                gameState.players[0].Name = "Ангел";
            if (gameState.iCurrentPlayer == -1 && swPlayer1.IsToggled)
                gameState.iCurrentPlayer = 0;

            gameState.players[1].Active = swPlayer2.IsToggled;
            gameState.players[1].Name = entryPlayer2.Text;
            if (gameState.players[1].Active && string.IsNullOrEmpty(gameState.players[1].Name))
                gameState.players[1].Name = "Грифон";
            if (gameState.iCurrentPlayer == -1 && swPlayer2.IsToggled)
                gameState.iCurrentPlayer = 1;

            gameState.players[2].Active = swPlayer3.IsToggled;
            gameState.players[2].Name = entryPlayer3.Text;
            if (gameState.players[2].Active && string.IsNullOrEmpty(gameState.players[2].Name))
                gameState.players[2].Name = "Лев";
            if (gameState.iCurrentPlayer == -1 && swPlayer3.IsToggled)
                gameState.iCurrentPlayer = 2;

            gameState.players[3].Active = swPlayer4.IsToggled;
            gameState.players[3].Name = entryPlayer4.Text;
            if (gameState.players[3].Active && string.IsNullOrEmpty(gameState.players[3].Name))
                gameState.players[3].Name = "Сфинкс";
            if (gameState.iCurrentPlayer == -1 && swPlayer4.IsToggled)
                gameState.iCurrentPlayer = 3;

            gameState.players[4].Active = swPlayer5.IsToggled;
            gameState.players[4].Name = entryPlayer5.Text;
            if (gameState.players[4].Active && string.IsNullOrEmpty(gameState.players[4].Name))
                gameState.players[4].Name = "Чижик";
            if (gameState.iCurrentPlayer == -1 && swPlayer5.IsToggled)
                gameState.iCurrentPlayer = 4;

            (App.Current as App).Start();
        }

        /// <summary>
        /// Each text change can switch on the matching slot through updateUI.
        /// </summary>
        void entryPlayerName_TextChanged(object sender, TextChangedEventArgs e)
        {
            updateUI();
        }

        /// <summary>
        /// Counts the switches that are on and shows the image and entry of each slot only while
        /// its switch is on.
        /// </summary>
        void swPlayer_Toggled(object sender, ToggledEventArgs e)
        {
            bToggling = true;

            int iControlsVisible = 0;
            if (swPlayer1.IsToggled)
            {
                iControlsVisible++;
                if (string.IsNullOrEmpty(entryPlayer1.Text))
                    entryPlayer1.Text = "";
            }
            imgPlayer1.IsVisible = entryPlayer1.IsVisible = swPlayer1.IsToggled;

            if (swPlayer2.IsToggled)
            {
                iControlsVisible++;
                if (string.IsNullOrEmpty(entryPlayer2.Text))
                    entryPlayer2.Text = "";
            }
            imgPlayer2.IsVisible = entryPlayer2.IsVisible = swPlayer2.IsToggled;

            if (swPlayer3.IsToggled)
            {
                iControlsVisible++;
                if (string.IsNullOrEmpty(entryPlayer3.Text))
                    entryPlayer3.Text = "";
            }
            imgPlayer3.IsVisible = entryPlayer3.IsVisible = swPlayer3.IsToggled;

            if (swPlayer4.IsToggled)
            {
                iControlsVisible++;
                if (string.IsNullOrEmpty(entryPlayer4.Text))
                    entryPlayer4.Text = "";
            }
            imgPlayer4.IsVisible = entryPlayer4.IsVisible = swPlayer4.IsToggled;

            if (swPlayer5.IsToggled)
            {
                iControlsVisible++;
                if (string.IsNullOrEmpty(entryPlayer5.Text))
                    entryPlayer5.Text = "";
            }
            imgPlayer5.IsVisible = entryPlayer5.IsVisible = swPlayer5.IsToggled;

            // Start needs at least two players: with one switch on, the count is 1 and the start
            // image and button are disabled and shown with the off image and plain style.
            if (iControlsVisible > 1)
            {
                imgStartGame.Source = "buttonStart.png";
                imgStartGame.IsEnabled = true;
                btnStartGame.IsEnabled = true;
                btnStartGame.Style = Application.Current.Resources["buttonStyleStart"] as Style;
            }
            else
            {
                imgStartGame.Source = "buttonStartOff.png";
                imgStartGame.IsEnabled = false;
                btnStartGame.IsEnabled = false;
                btnStartGame.Style = Application.Current.Resources["buttonStyle"] as Style;
            }

            bToggling = false;
        }

        /// <summary>
        /// For a slot that is on, fills an empty entry with a numbered default name, slot index 0
        /// giving number 1, then marks that player active under that name.
        /// </summary>
        async Task checkControls(Switch sw, Entry e, int iPlayer)
        {
            if (sw.IsToggled)
            {
                if(string.IsNullOrEmpty(e.Text))
                    e.Text = string.Format("Имя игрока №{0}", iPlayer+1);
                gameState.players[iPlayer].Active = true;
                gameState.players[iPlayer].Name = e.Text;
            }
        }

        /// <summary>
        /// Any entry with text forces its switch on and enables the entry. Entries that are empty
        /// leave their switch unchanged, so this never turns a slot off.
        /// </summary>
        void updateUI()
        {
            int iControlsVisible = 0;
            // Returns while swPlayer_Toggled is writing entry text, so those writes do not toggle
            // switches back on mid-update.
            if (bToggling)
                return;
            if (!string.IsNullOrEmpty(entryPlayer1.Text))
            {
                iControlsVisible++;
                // Setting IsToggled to true raises Toggled when the switch was off, which runs
                // swPlayer_Toggled and updates visibility and the start controls.
                entryPlayer1.IsEnabled = swPlayer1.IsToggled = true;
            }

            if (!string.IsNullOrEmpty(entryPlayer2.Text))
            {
                iControlsVisible++;
                entryPlayer2.IsEnabled = swPlayer2.IsToggled = true;
            }

            if (!string.IsNullOrEmpty(entryPlayer3.Text))
            {
                iControlsVisible++;
                entryPlayer3.IsEnabled = swPlayer3.IsToggled = true;
            }

            if (!string.IsNullOrEmpty(entryPlayer4.Text))
            {
                iControlsVisible++;
                entryPlayer4.IsEnabled = swPlayer4.IsToggled = true;
            }

            if (!string.IsNullOrEmpty(entryPlayer5.Text))
            {
                iControlsVisible++;
                entryPlayer5.IsEnabled = swPlayer5.IsToggled = true;
            }
        }

        void entryPlayer_Focused(object sender, FocusEventArgs e)
        {

        }
    }
}
