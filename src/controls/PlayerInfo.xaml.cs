/*
 * Shows the current player's name, capital and six interest dots from the GameState binding
 * context each time UpdateUI is called.
 */
using manager2020.models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.controls {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class PlayerInfo: ContentView {
    public PlayerInfo() {
      InitializeComponent();
    }

    /// <summary>
    /// Обновить состояние управления
    /// </summary>
    // --------------------------------------------------------------------------
    public void UpdateUI() {
      // состояние игры из bindingContext
      GameState gs = BindingContext as GameState;
      // Without a GameState context, the labels and images keep their previous values.
      if (gs == null) return;

      // iCurrentPlayer must be a valid index into players.
      playerName.Text = gs.players[gs.iCurrentPlayer].Name;
      playerCapital.Text = $"{gs.players[gs.iCurrentPlayer].Capital} MP";

      // обновление кружочков - индикаторов интересов
      string sFileName = $"player{gs.iCurrentPlayer + 1}dot.png";
      // The zero-based index becomes a one-based file name: index 0 gives player1dot.png.
      imgDot1.Source = sFileName;
      imgDot2.Source = sFileName;
      imgDot3.Source = sFileName;
      imgDot4.Source = sFileName;
      imgDot5.Source = sFileName;
      imgDot6.Source = sFileName;
    }
  }
}
