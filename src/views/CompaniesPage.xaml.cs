/*
 * Shows the current player's companies and the companies still available, both read from a
 * GameState taken from the page's BindingContext. Tapping an available company asks for
 * confirmation and buys it. Tapping an owned company offers a sale to the bank or, through a modal
 * dialog, to another player. The lists are refreshed on Appearing, on player switches and on game
 * state changes.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using manager2020.models;

namespace manager2020.views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CompaniesPage : ContentPage
	{
		private GameState viewModel;
		public CompaniesPage ()
		{
			InitializeComponent ();

			// The binding context may not be a GameState yet, so this can be null; Appearing reads
			// it again, and UpdateUI ignores a null model.
			viewModel = this.BindingContext as GameState;
			PlayerBar.OnPlayerChanged += OnPlayerChanged;
		}

		private async Task BuyCompanyAsync(string sId)
		{
			bool answer = await DisplayAlert("Покупка компании", "Купить?", "Да", "Нет");
			if (answer == true)
			{
				viewModel.BuyCompany(sId,viewModel.iCurrentPlayer);
				UpdateUI();
			}
		}
		private async Task SellCompanyAsync(string sId)
		{
			// The chosen button's text comes back, so cancelling matches neither branch and
			// nothing happens.
			string action = await DisplayActionSheet("Продать компанию?", "Отмена", null, "Продать банку", "Продать игроку");
			if (action == "Продать банку")
			{
				viewModel.SellCompanyToBank(sId, viewModel.iCurrentPlayer);
				UpdateUI();
			}
			else if (action == "Продать игроку")
			{
				await Navigation.PushModalAsync(new dialogs.SellCompanyPage(viewModel, sId));
				UpdateUI();
			}

		}
		private void OnPlayerChanged(object sender, EventArgs e)
		{
			UpdateUI();
			PlayerInfo.UpdateUI();
		}
		private void OnGameStateChanged(object sender, EventArgs e)
		{
			UpdateUI();
			PlayerInfo.UpdateUI();

		}
		private void ContentPage_Appearing(object sender, EventArgs e)
		{
			viewModel = this.BindingContext as GameState;

			if (viewModel != null)
			{
				// Removing before adding leaves exactly one subscription when the page appears
				// repeatedly.
				viewModel.OnStateChanged -= OnGameStateChanged;
				viewModel.OnStateChanged += OnGameStateChanged;

				// The child controls share the page's GameState so their refreshes show the same
				// player.
				PlayerBar.BindingContext = viewModel;
				PlayerBar.UpdateUI();
				PlayerInfo.BindingContext = viewModel;
				PlayerInfo.UpdateUI();
				UpdateUI();
			}
		}
		private void UpdateUI()
		{
			if (viewModel == null)
			{
				return;
			}
			// While iConjuncture is -1 the whole page is disabled and the lists keep their earlier
			// sources.
			if (viewModel.iConjuncture == -1)
			{
				IsEnabled = false;
				return;
			}
			IsEnabled = true;
			lvPlayerCompanies.ItemsSource = viewModel.players[viewModel.iCurrentPlayer].companies;
			lvAvailCompanies.ItemsSource = viewModel.availableCompanies;
		}
		async private void lvPlayerCompanies_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
		{
			Company item = e.SelectedItem as Company;
			if (item == null)
			{
				return;
			}

			var listView = sender as ListView;
			if (listView != null)
			{
				// Clearing the selection lets the same row be tapped again; the resulting null
				// selection is ignored by the check above.
				listView.SelectedItem = null;
			}
			await SellCompanyAsync(item.id);
		}

		async private void lvAvailCompanies_ItemSelectedAsync(object sender, SelectedItemChangedEventArgs e)
		{
			Company item = e.SelectedItem as Company;
			if (item == null)
			{
				return;
			}

			var listView = sender as ListView;
			if (listView != null)
			{
				listView.SelectedItem = null;
			}
			await BuyCompanyAsync(item.id);
			UpdateUI();

		}

		async private void ToolbarItem_ClickedAsync(object sender, EventArgs e)
		{
			var answer = await DisplayAlert("Помощь", "Здравствуйте! Если у вас возникли вопросы или пожелания, вы можете адресовать их нашей технической поддержке.", "Отправить письмо", "Отмена");
			if (answer == true)
			{
				await Navigation.PushModalAsync(new dialogs.SupportPage());
			}
		}
	}
}
