/*
 * A modal contact page: each button hands a fixed external address to Device.OpenUri and then pops
 * itself off the modal stack, while tapping a label opens a web page and leaves the page open.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.dialogs
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class SupportPage : ContentPage
  {
    public SupportPage()
    {
      InitializeComponent();
      // A Label has no click event, so a tap recognizer's command is what makes it react; unlike
      // the buttons, it does not close the page.
      lblSoltanex.GestureRecognizers.Add( new TapGestureRecognizer()
      {
        Command = new Command( () => {
          var uri = new UriBuilder("https://appmaker.example");
          Device.OpenUri(uri.Uri);
        })
      });
    }

    private async void btnMail_ClickedAsync(object sender, EventArgs e)
    {
      var uri = new UriBuilder("mailto:support@app.example");
      Device.OpenUri(uri.Uri);
      // The page is popped only after the address has been handed to the system.
      await Navigation.PopModalAsync();
    }

    private async void btnTelegram_ClickedAsync(object sender, EventArgs e)
    {
      var uri = new UriBuilder("https://t.me/example_support_bot?start=666");
      Device.OpenUri(uri.Uri);
      await Navigation.PopModalAsync();
    }

    private async void btnVK_ClickedAsync(object sender, EventArgs e)
    {
      var uri = new UriBuilder("https://vk.com/im?sel=-100000000");
      Device.OpenUri(uri.Uri);
      await Navigation.PopModalAsync();
    }

    private async void btnCancel_ClickedAsync(object sender, EventArgs e)
    {
      // This closes the page without opening anything.
      await Navigation.PopModalAsync();
    }
  }
}
