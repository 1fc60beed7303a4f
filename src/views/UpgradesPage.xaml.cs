/*
 * Lists the current player's companies in two columns for buying upgrades, and opens an upgrade
 * dialog for the company tapped. UpdateUI splits the companies by position into evencompanies and
 * oddcompanies and binds each list view to one of them, disabling the whole page while
 * iConjuncture is -1. As on the profit page, appearing picks up the GameState from BindingContext,
 * shares it with PlayerBar and PlayerInfo, and subscribes to state changes. Switching player or a
 * state change redraws both the lists and PlayerInfo.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace manager2020.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpgradesPage : ContentPage
    {
        ObservableCollection<models.Company> oddcompanies { get; set; }
        ObservableCollection<models.Company> evencompanies { get; set; }

        models.GameState viewModel;

        public UpgradesPage()
        {
            oddcompanies = new ObservableCollection<models.Company>
            {
            };

            evencompanies = new ObservableCollection<models.Company>
            {
            };

            InitializeComponent();
            viewModel = BindingContext as models.GameState;
            PlayerBar.OnPlayerChanged += OnPlayerChanged;
        }

        /// <summary>
        /// Обновляет отображение
        /// </summary>
        public void UpdateUI()
        {
            if (viewModel == null)
                return;

            // When iConjuncture is -1 the page is disabled and returns before refilling, so the
            // lists keep whatever they showed last.
            if (viewModel.iConjuncture == -1)
            {
                IsEnabled = false;
                return;
            }
            else
            {
                IsEnabled = true;
            }

            // i counts positions from zero, so the first, third and fifth companies go to
            // evencompanies and the second and fourth go to oddcompanies. With five companies,
            // that gives three in one list and two in the other.
            int i = 0;
            // Both lists are emptied and refilled on each call, so they show the current player's
            // companies rather than the previous player's.
            oddcompanies.Clear();
            evencompanies.Clear();
            foreach (models.Company company in viewModel.players[viewModel.iCurrentPlayer].companies)
            {
                if (i % 2 == 0)
                    evencompanies.Add(company);
                else
                    oddcompanies.Add(company);

                ++i;
            }
            

            lvEvenCompanies.ItemsSource = evencompanies;
            lvOddCompanies.ItemsSource = oddcompanies;
            
            return;
        }

        void OnPlayerChanged(object sender, EventArgs e)
        {
            UpdateUI();
            PlayerInfo.UpdateUI();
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
            viewModel = BindingContext as models.GameState;

            if (viewModel != null)            
            {
                viewModel.OnStateChanged -= OnGameStateChanged; // Уже мог быть подключен в другом месте
                viewModel.OnStateChanged += OnGameStateChanged;

                PlayerBar.BindingContext = viewModel;
                PlayerBar.UpdateUI();

                PlayerInfo.BindingContext = viewModel;
                PlayerInfo.UpdateUI();

                UpdateUI();
            }            
        }

        /// <summary>
        /// Действие при выборе одной из компаний, чтобы купить улучшения
        /// </summary>
        async Task lvEvenCompanies_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {            
            models.Company company = e.SelectedItem as models.Company;
            // A null SelectedItem arrives when the selection is cleared below, and the handler
            // stops there instead of opening a dialog.
            if (company == null)
                return;

            (sender as ListView).SelectedItem = null;
            // The selection is cleared first, so tapping the same company again fires a new
            // selection and reopens the dialog.
            await BuyUpgradeAsync(company.id);
        }

        async Task lvOddCompanies_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
        {
            models.Company company = e.SelectedItem as models.Company;
            if (company == null)
                return;

            (sender as ListView).SelectedItem = null;
            await BuyUpgradeAsync(company.id);
        }

        /// <summary>
        /// Вывод окна покупки улучшения
        /// </summary>
        /// <param name="sId">Игровой ID компании</param>
        async Task BuyUpgradeAsync(string sId)
        {
            // The company is looked up again by its game ID for the current player, and the dialog
            // opens only when that lookup returns a company. The dialog receives both the company
            // and the shared GameState.
            models.Company cmp = viewModel.GetCompanyById(sId, viewModel.iCurrentPlayer);
            if (cmp != null)
                await Navigation.PushModalAsync(new dialogs.UpgradeDialog(cmp, viewModel));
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
    }
}
