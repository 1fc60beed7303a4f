/*
 * Lets the user pick one of ten conjunctures by tapping its cell image and shows the current
 * choice. A tap stores the cell's zero-based index in the GameState binding context and redraws
 * through UpdateUI. UpdateUI either shows the "not set" panel or fills in the details: the
 * one-based number, the card image, and a highlighted picture for the chosen cell with normal
 * pictures for the other nine. Appearing re-reads the context and redraws, and the help toolbar
 * item can open the support page as a modal.
 */
using manager2020.models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConjuncturesPage : ContentPage
    {
        /// <summary>
        /// Cached GameState, read again from BindingContext in SetConj and on Appearing so it
        /// follows whatever context is set at that moment.
        /// </summary>
        GameState viewModel;

        public ConjuncturesPage()
        {
            viewModel = BindingContext as GameState;

            InitializeComponent();

            // tapped на изображения
            imgConjuncture1.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(0)) });
            // Each image passes its number minus one, so imgConjuncture2 selects index 1 and
            // imgConjuncture10 selects index 9.
            imgConjuncture2.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(1)) });
            imgConjuncture3.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(2)) });
            imgConjuncture4.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(3)) });
            imgConjuncture5.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(4)) });
            imgConjuncture6.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(5)) });
            imgConjuncture7.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(6)) });
            imgConjuncture8.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(7)) });
            imgConjuncture9.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(8)) });
            imgConjuncture10.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SetConj(9)) });
        }

        private void SetConj(int iVal)
        {
            // BindingContext must be a GameState here, otherwise the assignment on the next line
            // throws.
            viewModel = BindingContext as GameState;
            viewModel.iConjuncture = iVal;
            UpdateUI();
        }

        private void UpdateUI()
        {
            // With no GameState, or an index outside the accepted range, the details panel is
            // hidden and the "not set" panel is shown.
            if (null == viewModel || viewModel.iConjuncture < 0 || viewModel.iConjuncture > 10)
            {
                // Конъюнктура не задана
                slConjAbsent.IsVisible = true;
                slConjDetails.IsVisible = false;
            }
            else
            {
                // Конъюнктура задана
                slConjAbsent.IsVisible = false;
                slConjDetails.IsVisible = true;
                // The stored index is zero-based and the label adds one, so index 3 shows as "№4".
                lblCurrentConj.Text = String.Format("Текущая конъюнктура №{0}", viewModel.iConjuncture + 1);
                // The card file name pads the number to two digits, so index 3 loads k04.png.
                int i;
                // Карточка конъюнктуры
                imgK.Source = String.Format("k{0:00}.png", viewModel.iConjuncture + 1);
                // Клетки
                for (i = 0; i < 10; i++)
                {
                    // Cells are looked up by their XAML names imgConjuncture1 to imgConjuncture10,
                    // the same elements that got tap handlers in the constructor.
                    Image img = gridConj.FindByName<Image>(String.Format("imgConjuncture{0}", i + 1));
                    // Only the chosen cell uses the "on" picture: with index 2, cell 3 shows
                    // konuktura3on.png and cell 1 shows konuktura1.png.
                    if (i != viewModel.iConjuncture)
                    {
                        // Другая конъюнктура
                        img.Source = string.Format("konuktura{0}.png", i + 1);
                    }
                    else
                    {
                        // Конъюнктура в игре
                        img.Source = string.Format("konuktura{0}on.png", i + 1);
                    }
                }
            }
        }

        void ContentPage_Appearing(System.Object sender, System.EventArgs e)
        {
            // Redraws on every appearance, so the page matches the current conjuncture each time
            // it is shown.
            viewModel = BindingContext as GameState;
            UpdateUI();
        }

        async System.Threading.Tasks.Task ToolbarItem_ClickedAsync(System.Object sender, System.EventArgs e)
        {
            // DisplayAlert returns true only for the "Отправить письмо" button.
            var answer = await DisplayAlert("Помощь", "Здравствуйте! Если у вас возникли вопросы или пожелания, вы можете адресовать их нашей технической поддержке.", "Отправить письмо", "Отмена");
            if (true == answer)
            {
                await Navigation.PushModalAsync(new dialogs.SupportPage());
            }
        }
    }
}
