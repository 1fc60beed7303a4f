/*
 * Shows the current player's companies and total dividend income, and lets the player choose an
 * income multiplier with a slider. On appearing, the page takes its GameState from BindingContext,
 * passes it to the PlayerBar and PlayerInfo controls, and subscribes to state changes. Player
 * switches and state changes both redraw through UpdateUI, which reads the player at index
 * iCurrentPlayer.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using manager2020.models;

namespace manager2020.views
{
    /// <summary>
    /// Помогает указать игроку, сколько он будет получать дивидендов
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfitPage : ContentPage
    {
        GameState viewModel;

        public ProfitPage()
        {
            InitializeComponent();

            PlayerBar.OnPlayerChanged += OnPlayerChanged;
        }

        void OnPlayerChanged(object sender, EventArgs e)
        {
            PlayerInfo.UpdateUI();
            UpdateUI();
        }

        /// <summary>
        /// Модель игры вызвала событие, изменив стадию игры
        /// </summary>
        void OnGameStateChanged(object sender, EventArgs e)
        {
            UpdateUI();
            PlayerInfo.UpdateUI();
        }

        /// <summary>
        /// Переход на эту страницу
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            viewModel = BindingContext as GameState;

            if (viewModel != null)
            {
                viewModel.OnStateChanged -= OnGameStateChanged; // Уже мог быть подключен в другом месте
                // Removing before adding leaves a single subscription when the page appears
                // repeatedly, so each state change redraws once.
                viewModel.OnStateChanged += OnGameStateChanged;

                PlayerBar.BindingContext = viewModel;
                PlayerBar.UpdateUI();

                PlayerInfo.BindingContext = viewModel;
                PlayerInfo.UpdateUI();

                UpdateUI();
            }
        }

        /// <summary>
        /// Обновляет отображение Info
        /// </summary>
        private void UpdateUI()
        {
            if (viewModel == null)
                return;

            lvCompanies.ItemsSource = viewModel.players[viewModel.iCurrentPlayer].companies;

            // Income is scaled by dIncomeMultiplier and shown with the MP suffix, so an Income of
            // 10 with a multiplier of 2 displays "20 MP".
            lblTotalIncome.Text = $"{viewModel.players[viewModel.iCurrentPlayer].Income * viewModel.dIncomeMultiplier} MP";

            // Assigning the slider can raise ValueChanged and re-enter UpdateUI through
            // OnSliderValueChanged, but the second pass writes the same value, so it stops there.
            sliderCoef.Value = viewModel.iCurrentMultiplier;
        }

        /// <summary>
        /// Была выбрана одна из компаний
        /// </summary>
        private void lvCompanies_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        /// <summary>
        /// Звонит в техническую поддержку
        /// </summary>
        async Task ToolbarItem_ClickedAsync(object sender, EventArgs e)
        {
            var answer = await DisplayAlert("Помощь", "Здравствуйте! Если у вас возникли вопросы или пожелания, вы можете адресовать их нашей технической поддержке.", "Отправить письмо", "Отмена");

            if (answer)
                await Navigation.PushModalAsync(new dialogs.SupportPage());
        }

        /// <summary>
        /// Во время перемещения ползунка
        /// </summary>
        void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Rounds the raw slider position to the nearest whole number, so 1.4 becomes 1 and 1.6
            // becomes 2. Math.Round rounds halves to even by default, so 0.5 becomes 0 and 1.5
            // becomes 2.
            var val = Math.Round(e.NewValue / 1) * 1; //round to whole numbers: 1, 2, 3, 4, 5...
            // Only 0, 1 and 2 change iCurrentMultiplier, and any other rounded value leaves it as
            // it was, though the display is still refreshed.
            switch (val)
            {
            case 0:
                viewModel.iCurrentMultiplier = 0;
                break;

            case 1:
                viewModel.iCurrentMultiplier = 1;
                break;

            case 2:
                viewModel.iCurrentMultiplier = 2;
                break;
            }

            UpdateUI();
        }
    }
}
