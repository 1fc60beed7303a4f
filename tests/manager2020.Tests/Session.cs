using System;
using System.IO;
using System.Text.RegularExpressions;
using manager2020.models;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace manager2020.Tests
{
    // The app as the start example makes it, used through the console platform's commands.
    class Session
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly ConsolePlatform Platform;

        public Session()
        {
            Platform = Phone.Program.Start(Output);
        }

        // Players 1 and 2 on, the game started and the first conjuncture chosen.
        public static Session Game()
        {
            // The start picture needs two players on before the game can begin.
            return new Session().Do("tap swPlayer1", "tap swPlayer2", "tap imgStartGame", "tap imgConjuncture1");
        }

        /// <summary>
        /// Application.Current is shared by the whole process, which is why the assembly turns off
        /// parallel tests.
        /// </summary>
        public GameState State => ((App)Application.Current).gameState;

        public string Screen => Platform.Screen();

        public Session Do(params string[] commands)
        {
            foreach (var command in commands)
                Platform.Execute(command);
            return this;
        }

        // The number of the list cell that shows the picture.
        public string Cell(string picture)
        {
            var lines = Screen.Split('\n');
            // A picture that is not on screen gives -1 here, and the indexing below then throws.
            var i = Array.FindIndex(lines, l => l.Contains(" " + picture));
            // The search walks upward to the nearest cell header above the picture.
            while (!lines[i].Contains("] cell"))
                i--;
            return Regex.Match(lines[i], @"\[(\d+)\]").Groups[1].Value;
        }
    }
}
