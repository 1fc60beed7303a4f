/*
 * Root of the Xamarin.Forms app. It creates a single GameState and hands that same instance to
 * each main page it installs, so state carries over when Start swaps pages. It also offers an
 * exit-confirmation dialog and a shortcut to a tab on the play page.
 */
using System;
using Xamarin.Forms;

using manager2020.models;

namespace manager2020
{
    public partial class App : Application
    {
        bool AcceptBack;
        public Action EmulateBackPressed { get; set; }
        public GameState gameState = new GameState();
        public App()
        {
            InitializeComponent();
            MainPage = new MainPage(gameState);

        }

        /// <summary>
        /// Resolves to true only when the user taps the accepting button; closing the app is left
        /// to the caller.
        /// </summary>
        public async System.Threading.Tasks.Task<Boolean> DoBackAsync()
        {
            if (await Current.MainPage.DisplayAlert("Выход из приложения", "Выйти?", "Да", "Нет"))
            {
                return true;
            }
            return false;
        }

        public void Start()
        {
            MainPage = new PlayGamePage2(gameState);
        }

        public void OpenConjView()
        {
            // Exact type comparison, so any other page type, including subclasses, makes this call
            // do nothing.
            if(MainPage.GetType()== typeof(PlayGamePage))
            {
                (MainPage as PlayGamePage).ShowConjTab();
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

    }
}
