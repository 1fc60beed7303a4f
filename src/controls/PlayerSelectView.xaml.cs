/*
 * Lets the user switch up to five player slots on or off and name them, keeping a shared GameState
 * in step with the controls. When the binding context changes, the slots are filled from the
 * GameState's first five players while bToggling is set, so the change handlers ignore those
 * writes. A switch change walks all five slots in order: it activates switched-on players, or
 * disables an active player whose switch is off once the user confirms. Name edits copy the text
 * of every switched-on slot into its player. Each path ends by showing a slot's image and entry
 * only while its switch is on.
 */
using manager2020.models;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlayerSelectView : ContentView
	{
		/// <summary>
		/// Set only while BindingContext_Changed writes the controls, so that swPlayer_Toggled and
		/// updateUI skip the events those writes raise.
		/// </summary>
		bool bToggling = false;
		/// <summary>
		/// Taken from BindingContext; the handlers index its players at 0 to 4, so it must be set
		/// and hold at least five players before any switch or entry event.
		/// </summary>
		GameState gameState;
		public PlayerSelectView ()
		{
			InitializeComponent ();

			// image select player 1
			imgPlayer1off.GestureRecognizers.Add(
				new TapGestureRecognizer ()
				{
					Command = new Command (() => {
						// Flips the switch as if the user had toggled it directly.
						swPlayer1.IsToggled = !swPlayer1.IsToggled;
					})
				});

			// image select player 2
			imgPlayer2off.GestureRecognizers.Add(
				new TapGestureRecognizer ()
				{
					Command = new Command (() => {
						swPlayer2.IsToggled = !swPlayer2.IsToggled;
					})
				});

			// image select player 3
			imgPlayer3off.GestureRecognizers.Add(
				new TapGestureRecognizer ()
				{
					Command = new Command (() => {
						swPlayer3.IsToggled = !swPlayer3.IsToggled;
					})
				});

			// image select player 4
			imgPlayer4off.GestureRecognizers.Add(
				new TapGestureRecognizer ()
				{
					Command = new Command (() => {
						swPlayer4.IsToggled = !swPlayer4.IsToggled;
					})
				});

			// image select player 5
			imgPlayer5off.GestureRecognizers.Add(
				new TapGestureRecognizer ()
				{
					Command = new Command (() => {
						swPlayer5.IsToggled = !swPlayer5.IsToggled;
					})
				});
		}

		void entryPlayerName_TextChanged (object sender, TextChangedEventArgs e)
		{
			updateUI ();
		}

		async void swPlayer_Toggled (object sender, ToggledEventArgs e)
		{
			if (bToggling)
				return;

			// Awaited one slot at a time, so at most one confirmation prompt is open and later
			// slots wait for the answer.
			await checkControls (swPlayer1, entryPlayer1, 0);
			await checkControls (swPlayer2, entryPlayer2, 1);
			await checkControls (swPlayer3, entryPlayer3, 2);
			await checkControls (swPlayer4, entryPlayer4, 3);
			await checkControls (swPlayer5, entryPlayer5, 4);

			int iActivePlayers = gameState.ActivePlayers;
		}

		async Task checkControls (Switch sw, Entry e, int iPlayer)
		{
			if (sw.IsToggled) {
				// Turns a null Text into an empty string, so the player's Name is set to text
				// rather than null.
				if(string.IsNullOrEmpty(e.Text))
					e.Text = "";

				gameState.players [iPlayer].Active = true;
				gameState.players [iPlayer].Name = e.Text;
				gameState.RaiseUpdate ();
			} else {
				if (gameState.players [iPlayer].Active) {
					string title = string.Format ("Вы уверены, что хотите отключить игрока «{0}»?", gameState.players [iPlayer].Name);
					string message = "Все предприятия и улучшения игрока будут возвращены в банк! Отключить ? ";
					// Example: switching slot 3 off while players[2] is active shows this prompt.
					// Да calls DisablePlayer(2), and Нет turns the switch back on and keeps the
					// player.
					bool bAnswer = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert (title, message, "Да", "Нет");
					if(bAnswer)
						gameState.DisablePlayer (iPlayer);
					else
						sw.IsToggled = true;
				}
			}

			imgPlayer1.IsVisible = entryPlayer1.IsVisible = swPlayer1.IsToggled;
			imgPlayer2.IsVisible = entryPlayer2.IsVisible = swPlayer2.IsToggled;
			imgPlayer3.IsVisible = entryPlayer3.IsVisible = swPlayer3.IsToggled;
			imgPlayer4.IsVisible = entryPlayer4.IsVisible = swPlayer4.IsToggled;
			imgPlayer5.IsVisible = entryPlayer5.IsVisible = swPlayer5.IsToggled;
		}

		void BindingContext_Changed (object sender, System.EventArgs e)
		{
			gameState = BindingContext as GameState;

			// Raised before the controls are filled, so the Text and IsToggled writes below do not
			// copy names back or ask about disabling while the state is half loaded.
			bToggling = true;

			// set names
			entryPlayer1.Text = gameState.players[0].Name;
			entryPlayer2.Text = gameState.players[1].Name;
			entryPlayer3.Text = gameState.players[2].Name;
			entryPlayer4.Text = gameState.players[3].Name;
			entryPlayer5.Text = gameState.players[4].Name;

			// set enabled
			imgPlayer1.IsVisible = entryPlayer1.IsVisible = swPlayer1.IsToggled = gameState.players [0].Active;
			imgPlayer2.IsVisible = entryPlayer2.IsVisible = swPlayer2.IsToggled = gameState.players [1].Active;
			imgPlayer3.IsVisible = entryPlayer3.IsVisible = swPlayer3.IsToggled = gameState.players [2].Active;
			imgPlayer4.IsVisible = entryPlayer4.IsVisible = swPlayer4.IsToggled = gameState.players [3].Active;
			imgPlayer5.IsVisible = entryPlayer5.IsVisible = swPlayer5.IsToggled = gameState.players [4].Active;

			bToggling = false;
		}

		void updateUI()
		{
			if (bToggling)
				return;

			int iActivePlayers = 0;
			if (swPlayer1.IsToggled) {
				iActivePlayers++;
				// Only switched-on slots write their name back, so a switched-off slot's player
				// keeps its last name.
				gameState.players [0].Name = entryPlayer1.Text;
			}

			if (swPlayer2.IsToggled) {
				iActivePlayers++;
				gameState.players [1].Name = entryPlayer2.Text;
			}

			if (swPlayer3.IsToggled) {
				iActivePlayers++;
				gameState.players [2].Name = entryPlayer3.Text;
			}

			if (swPlayer4.IsToggled) {
				iActivePlayers++;
				gameState.players [3].Name = entryPlayer4.Text;
			}

			if (swPlayer5.IsToggled) {
				iActivePlayers++;
				gameState.players [4].Name = entryPlayer5.Text;
			}

			imgPlayer1.IsVisible = entryPlayer1.IsVisible = swPlayer1.IsToggled;
			imgPlayer2.IsVisible = entryPlayer2.IsVisible = swPlayer2.IsToggled;
			imgPlayer3.IsVisible = entryPlayer3.IsVisible = swPlayer3.IsToggled;
			imgPlayer4.IsVisible = entryPlayer4.IsVisible = swPlayer4.IsToggled;
			imgPlayer5.IsVisible = entryPlayer5.IsVisible = swPlayer5.IsToggled;
		}

		void entryPlayer_Focused (object sender, FocusEventArgs e)
		{
		}
	}
}
