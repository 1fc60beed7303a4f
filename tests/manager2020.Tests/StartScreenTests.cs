/*
 * Tests drive the start screen through Session, which starts the app on the console platform and
 * runs text commands, then check the rendered screen text, the game state, the console output and
 * whether the platform ended. Each test builds a fresh Session, and parallel test runs are
 * switched off because the app is reached through the shared Application.Current.
 */
using Xamarin.Forms;
using Xunit;

namespace manager2020.Tests
{
    public class StartScreenTests
    {
        [Fact]
        public void J1_PlayersSwitchOnByPictureOrSwitch_AndTheStartPictureNeedsTwo()
        {
            // With only player 1 on, tapping the start picture leaves MainPage in place.
            var session = new Session().Do("tap swPlayer1", "tap imgStartGame");
            Assert.Contains("entry \"\" #entryPlayer1", session.Screen);
            Assert.Contains("buttonStartOff.png #imgStartGame (disabled)", session.Screen);
            Assert.IsType<MainPage>(Application.Current.MainPage);

            // Tapping player 2's off picture turns its switch on, and two players enable the start
            // picture.
            session.Do("tap imgPlayer2off", "type entryPlayer2 Вася");
            Assert.Contains("switch on #swPlayer2", session.Screen);
            Assert.Contains("entry \"Вася\" #entryPlayer2", session.Screen);
            // Carriage returns are stripped so the required newline proves no disabled mark
            // follows the name.
            Assert.Contains("buttonStart.png #imgStartGame\n", session.Screen.Replace("\r", ""));

            session.Do("tap imgPlayer1off");
            Assert.DoesNotContain("#entryPlayer1", session.Screen);
            Assert.Contains("buttonStartOff.png #imgStartGame (disabled)", session.Screen);
        }

        [Fact]
        public void J2_TheChosenVersionNamesTheCompanyPictures()
        {
            var session = new Session().Do("tap imgSelectVersion");
            Assert.StartsWith("SelectGameVersion", session.Screen);

            session.Do("tap imgGameDirPro");
            Assert.StartsWith("MainPage", session.Screen);
            // The chosen version sets the first company's image name, and choosing again replaces
            // it.
            Assert.Equal("dirpro0.png", session.State.availableCompanies[0].image);

            session.Do("tap imgSelectVersion", "tap imgGameClassic");
            Assert.Equal("company0.png", session.State.availableCompanies[0].image);
        }

        [Fact]
        public void TheTitleOpensTheGamesSite()
        {
            var session = new Session().Do("tap imgTitle");
            // Opening the link shows up in the writer given to Program.Start, not on the screen.
            Assert.Contains("opened https://boardgame-home.example/", session.Output.ToString());
        }

        [Fact]
        public void J12_BackAsksToLeave_NoStays_YesEnds()
        {
            var session = new Session().Do("back");
            Assert.Contains("-- Выход из приложения: Выйти? --", session.Screen);

            // No closes the dialog and the platform keeps running; a second back answered yes ends
            // it.
            session.Do("answer Нет");
            Assert.False(session.Platform.Ended);
            Assert.DoesNotContain("Выйти?", session.Screen);

            session.Do("back", "answer Да");
            Assert.True(session.Platform.Ended);
        }
    }
}
