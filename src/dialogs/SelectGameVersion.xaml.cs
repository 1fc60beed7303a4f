/*
 * A modal page with two tappable images. Tapping one stores a game version index in the GameState
 * passed to the constructor (0 for imgGameClassic, 1 for imgGameDirPro) and then closes the page.
 * GameState is a class, so the caller sees the change through its own reference.
 */
using manager2020.models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectGameVersion : ContentPage
    {
        GameState gameState;
        public SelectGameVersion(GameState state)
        {
            InitializeComponent();
            gameState = state;

            imgGameClassic.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnSelectGame(0);
                })
            });

            imgGameDirPro.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    OnSelectGame(1);
                })
            });

        }


        /// <summary>
        /// Being async void, this sets the version synchronously before the first await, so the
        /// state is updated even before the page finishes popping.
        /// </summary>
        private async void OnSelectGame(int iVersion)
        {
            gameState.SetGameVersion(iVersion);
            await Navigation.PopModalAsync();
        }
    }
}
