// The phone's part, on the console platform of the Xamarin.Forms stand-in: starts App and hands it the back button.
using System.IO;
using Xamarin.Forms;

namespace manager2020.Phone
{
    public static class Program
    {
        public static ConsolePlatform Start(TextWriter output)
        {
            var platform = new ConsolePlatform(output);
            var app = new App();
            platform.BackPressed = async () =>
            {
                if (await app.DoBackAsync())
                    platform.Quit();
            };
            platform.LoadApplication(app);
            return platform;
        }

        public static void Main()
        {
            Start(System.Console.Out).Run(System.Console.In);
        }
    }
}
