/*
 * Edits the names and on/off switches of five players stored in a GameState. When the binding
 * context changes, the entries and switches are filled from the players while the bToggling flag
 * keeps updateUI from reacting to that fill. Typing a name runs updateUI, which switches on each
 * player whose entry is not empty and copies the name into the model. Any switch toggle runs
 * checkControls on all five entry/switch pairs in order. It activates players that are switched on
 * and asks for confirmation before it disables one that is switched off. The help toolbar item can
 * open the support page as a modal.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using manager2020.models;
using manager2020.viewmodels;

namespace manager2020.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayersPage : ContentPage
    {
        // признак того, что пользователь или код переключает Видимые переключатели
        bool bToggling = false;
        /// <summary>
        /// Only this constructor subscribes to BindingContextChanged, so only pages built this way
        /// load player data when a context is assigned.
        /// </summary>
        public PlayersPage()
        {
            InitializeComponent();

            BindingContextChanged += BindingContext_Changed;
        }

        MainPageViewModel viewModel;
        GameState gameState;
        public PlayersPage(MainPageViewModel viewModel)
        {
            InitializeComponent();
        }

        public PlayersPage(GameState state)
        {
            gameState = state;
            // Here the binding context is a MainPageViewModel wrapping the state, not the
            // GameState itself, and it is set before InitializeComponent.
            BindingContext = viewModel = new MainPageViewModel(gameState);

            InitializeComponent();
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            //Снимаем выделение пункта
            await Task.Delay(500);
            var listView = sender as ListView;
            if (null != listView)
                listView.SelectedItem = null;
        }

        void entryPlayerName_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            updateUI();
        }

        void BindingContext_Changed(System.Object sender, System.EventArgs e)
        {
            // Filling the entries below raises TextChanged. The flag makes updateUI return early,
            // so the fill does not force switches on or write names back.
            bToggling = true;
            // The context must be a GameState with at least five players, otherwise the indexing
            // below throws.
            gameState = BindingContext as GameState;

            entryPlayer1.Text = gameState.players[0].Name;
            entryPlayer2.Text = gameState.players[1].Name;
            entryPlayer3.Text = gameState.players[2].Name;
            entryPlayer4.Text = gameState.players[3].Name;
            entryPlayer5.Text = gameState.players[4].Name;

            swPlayer1.IsToggled = gameState.players[0].Active;
            swPlayer2.IsToggled = gameState.players[1].Active;
            swPlayer3.IsToggled = gameState.players[2].Active;
            swPlayer4.IsToggled = gameState.players[3].Active;
            swPlayer5.IsToggled = gameState.players[4].Active;
            bToggling = false;
        }

        async System.Threading.Tasks.Task swPlayer_ToggledAsync(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            // Every pair is checked on each toggle, not just the one that fired, and a
            // confirmation for one player finishes before the next pair is checked.
            await checkControls(swPlayer1, entryPlayer1, 0);
            await checkControls(swPlayer2, entryPlayer2, 1);
            await checkControls(swPlayer3, entryPlayer3, 2);
            await checkControls(swPlayer4, entryPlayer4, 3);
            await checkControls(swPlayer5, entryPlayer5, 4);
            var iActivePlayers = gameState.ActivePlayers;
        }

        async System.Threading.Tasks.Task checkControls(Switch sw, Entry e, int iPlayer)
        {
            if (sw.IsToggled)
            {
                if (String.IsNullOrEmpty(e.Text))
                {
                    // An empty name gets a default, so player index 2 becomes "Имя игрока №3".
                    e.Text = string.Format("Имя игрока №{0}", iPlayer + 1);
                }
                gameState.players[iPlayer].Active = true;
                gameState.players[iPlayer].Name = e.Text;
            }
            else
            {
                // Only a player who is still active in the model gets the prompt. Switching off a
                // player who is already inactive does nothing.
                if (gameState.players[iPlayer].Active == true)
                {
                    var answer = await DisplayAlert("Отключить?", string.Format("Вы уверены, что хотите отключить игрока «{0}»? Все предприятия и улучшения игрока будут возвращены в банк!", gameState.players[iPlayer].Name), "Да", "Нет");
                    if (answer == true)
                    {
                        gameState.DisablePlayer(iPlayer);
                    }
                    else
                    {
                        // When the user declines, the switch goes back on and the player stays
                        // active.
                        sw.IsToggled = true;
                    }
                }
            }
        }

        void updateUI()
        {
            if (bToggling == true)
                return;
            // Entries are handled independently. A non-empty entry forces its switch on and
            // updates the name, while an empty entry is left alone, so clearing a name does not
            // switch that player off.
            int iActivePlayers = 0;
            if (!(String.IsNullOrEmpty(entryPlayer1.Text)))
            {
                iActivePlayers++;
                swPlayer1.IsToggled = true;
                gameState.players[0].Name = entryPlayer1.Text;
            }
            if (!(String.IsNullOrEmpty(entryPlayer2.Text)))
            {
                iActivePlayers++;
                swPlayer2.IsToggled = true;
                gameState.players[1].Name = entryPlayer2.Text;
            }
            if (!(String.IsNullOrEmpty(entryPlayer3.Text)))
            {
                iActivePlayers++;
                swPlayer3.IsToggled = true;
                gameState.players[2].Name = entryPlayer3.Text;
            }
            if (!(String.IsNullOrEmpty(entryPlayer4.Text)))
            {
                iActivePlayers++;
                swPlayer4.IsToggled = true;
                gameState.players[3].Name = entryPlayer4.Text;
            }
            if (!(String.IsNullOrEmpty(entryPlayer5.Text)))
            {
                iActivePlayers++;
                swPlayer5.IsToggled = true;
                gameState.players[4].Name = entryPlayer5.Text;
            }
        }

        async System.Threading.Tasks.Task ToolbarItem_ClickedAsync(System.Object sender, System.EventArgs e)
        {
            // DisplayAlert returns true only when the user chooses to send an email.
            var answer = await DisplayAlert("Помощь", "Здравствуйте! Если у вас возникли вопросы или пожелания, вы можете адресовать их нашей технической поддержке.", "Отправить письмо", "Отмена");
            if (true == answer)
            {
                await Navigation.PushModalAsync(new dialogs.SupportPage());
            }
        }
    }
}
