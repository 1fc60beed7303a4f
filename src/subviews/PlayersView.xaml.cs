/*
 * Hands the view's GameState binding context down to the ctrlPlayers child control whenever that
 * context changes.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using manager2020.models;

namespace manager2020.subviews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayersView : ContentView
    {
        GameState gameState;

        public PlayersView()
        {
            InitializeComponent();
        }

        void BindingContext_Changed(
            object sender,
            EventArgs e
        )
        {
            // A context that is not a GameState becomes null here, and that null is passed on to
            // ctrlPlayers.
            gameState = BindingContext as GameState;
            ctrlPlayers.BindingContext = gameState;
        }
    }
}
