using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace manager2020.Tests
{
    public class GameScreenTests
    {
        [Fact]
        public void J3_StartNamesThePlayersAndOpensTheConjunctureTab()
        {
            var session = new Session().Do("tap swPlayer2", "tap swPlayer3", "tap swPlayer5", "type entryPlayer3 Вася", "tap imgStartGame");

            Assert.IsType<PlayGamePage2>(Application.Current.MainPage);
            Assert.Equal(new[] { "Грифон", "Вася", "Чижик" }, session.State.players.Where(p => p.Active).Select(p => p.Name));
            Assert.Equal(1, session.State.iCurrentPlayer);
            Assert.Contains("ConjuncturesView #viewConj", session.Screen);
        }

        [Fact]
        public void J4_AConjunctureMustBeChosenBeforeTheOtherTabs()
        {
            var session = new Session().Do("tap swPlayer1", "tap swPlayer2", "tap imgStartGame", "tap imgCompaniesoff");
            Assert.Contains("k00_no.png", session.Screen);
            Assert.DoesNotContain("Текущая конъюнктура", session.Screen);
            Assert.DoesNotContain("CompaniesView", session.Screen);

            session.Do("tap imgConjuncture3");
            Assert.Contains("\"Текущая конъюнктура №3\" #lblCurrentConj", session.Screen);
            Assert.Contains("k03.png #imgK", session.Screen);
            Assert.Contains("konuktura3on.png #imgConjuncture3", session.Screen);
            Assert.Contains("konuktura4.png #imgConjuncture4", session.Screen);

            foreach (var tab in new[] { "Companies", "Upgrades", "Profit", "Players" })
                Assert.Contains("title_" + tab.ToLower(), session.Do("tap img" + tab + "off").Screen);
        }

        [Fact]
        public void TheConjuncturesPage_ShowsTheConjunctureAlreadyChosen()
        {
            var session = Session.Game();
            Application.Current.MainPage = new views.ConjuncturesPage { BindingContext = session.State };
            Assert.Contains("\"Текущая конъюнктура №1\" #lblCurrentConj", session.Screen);
        }

        [Fact]
        public void J5_TappingAPlayerMakesItCurrent()
        {
            var session = Session.Game().Do("tap imgCompaniesoff");
            session.Do("tap " + session.Cell("company0.png"), "tap imgPlayer2");
            Assert.Contains("\"Грифон\" #playerName", session.Screen);
            Assert.Contains("\"0 MP\" #playerCapital", session.Screen);

            session.Do("tap imgPlayer1");
            Assert.Contains("\"Ангел\" #playerName", session.Screen);
            Assert.Contains("\"600 MP\" #playerCapital", session.Screen);
        }

        [Fact]
        public void J6_BoughtCompaniesStandInBoardOrder()
        {
            var session = Session.Game().Do("tap imgCompaniesoff");
            session.Do("tap " + session.Cell("company2.png"));
            session.Do("tap " + session.Cell("company0.png"));

            var screen = session.Screen;
            Assert.DoesNotContain("company0.png #imgPlayerCompany", screen);
            Assert.True(screen.IndexOf("company0.png #imgAvail0") < screen.IndexOf("company2.png #imgAvail0"));
            Assert.Equal(new[] { "20", "19" }, session.State.players[0].companies.Select(c => c.id));
        }

        [Fact]
        public void J7_SellToTheBankOrToAnotherPlayer_OrCancel()
        {
            var session = Session.Game().Do("tap imgCompaniesoff");
            foreach (var picture in new[] { "company0.png", "company1.png", "company2.png" })
                session.Do("tap " + session.Cell(picture));

            session.Do("tap " + session.Cell("company0.png #imgAvail0"));
            Assert.Contains("answer: Продать банку | Продать игроку | Отмена", session.Screen);
            session.Do("answer Отмена");
            Assert.Equal(3, session.State.players[0].companies.Count);

            session.Do("tap " + session.Cell("company1.png #imgAvail0"), "answer Продать банку");
            Assert.Equal(new[] { "20", "19" }, session.State.players[0].companies.Select(c => c.id));
            Assert.Equal("18", session.State.availableCompanies[0].id);

            session.Do("tap " + session.Cell("company2.png #imgAvail0"), "answer Продать игроку");
            Assert.Contains("\"Грифон\" #entryPlayer2", session.Screen);
            Assert.DoesNotContain("#btnPlayer1", session.Screen);
            session.Do("tap btnPlayer2", "answer Да");
            Assert.StartsWith("PlayGamePage2", session.Screen);
            Assert.Equal("19", session.State.players[1].companies.Single().id);
        }

        [Fact]
        public void J8_UpgradeSetsTheLevel_CancelKeepsIt()
        {
            var session = Session.Game().Do("tap imgCompaniesoff");
            session.Do("tap " + session.Cell("company0.png"), "tap imgUpgradesoff", "tap imgAvail0");
            Assert.StartsWith("UpgradeDialog", session.Screen);

            session.Do("tap imgUpgr2");
            Assert.Contains("upgrade2.png", session.Screen);
            Assert.Contains("\"1100 MP\" #playerCapital", session.Screen);

            session.Do("tap " + session.Cell("company0.png"), "tap imgUpgrCancel");
            Assert.StartsWith("PlayGamePage2", session.Screen);
            Assert.Equal(2, session.State.players[0].companies[0].level);
        }

        [Fact]
        public void J9_IncomeUnderTheConjuncture_TheMultiplier_AndCompaniesSwitchedOff()
        {
            var session = Session.Game().Do("tap imgCompaniesoff");
            session.Do("tap " + session.Cell("company0.png"), "tap imgProfitoff");
            Assert.Contains("\"70 MP\"\n", session.Screen.Replace("\r", ""));
            Assert.Contains("\"70 MP\" #lblTotalIncome", session.Screen);

            session.Do("slide sliderCoef 0.2");
            Assert.Contains("\"35 MP\" #lblTotalIncome", session.Screen);
            Assert.Contains("slider 0 (0..2)", session.Screen);

            session.Do("tap imgAvail0", "answer Да");
            Assert.Contains("company0off.png #imgUpgrading0", session.Screen);
            Assert.Contains("\"0 MP\" #lblTotalIncome", session.Screen);

            session.Do("tap " + session.Cell("company0.png"));
            Assert.Contains("Включить?", session.Screen);
            session.Do("answer Да");
            Assert.DoesNotContain("company0off.png", session.Screen);
            Assert.Contains("\"35 MP\" #lblTotalIncome", session.Screen);
        }

        [Fact]
        public void J10_PlayersTab_RenameAddAndSwitchOff()
        {
            var session = Session.Game().Do("tap imgCompaniesoff", "tap imgPlayer2");
            session.Do("tap " + session.Cell("company0.png"), "tap imgPlayersoff");

            session.Do("type entryPlayer1 Петя", "tap swPlayer3");
            Assert.Equal("Петя", session.State.players[0].Name);
            Assert.True(session.State.players[2].Active);

            session.Do("tap swPlayer2");
            Assert.Contains("«Грифон»", session.Screen);
            session.Do("answer Нет");
            Assert.Contains("switch on #swPlayer2", session.Screen);
            Assert.True(session.State.players[1].Active);

            session.Do("tap swPlayer2", "answer Да");
            Assert.False(session.State.players[1].Active);
            Assert.Empty(session.State.players[1].companies);
            Assert.Equal(24, session.State.availableCompanies.Count);
        }

        [Fact]
        public void J11_SupportOpensEachAddressAndCloses()
        {
            var session = Session.Game().Do("tap btnSupport", "answer Отмена");
            Assert.StartsWith("PlayGamePage2", session.Screen);

            foreach (var button in new[] { "btnMail", "btnTelegram", "btnVK" })
            {
                session.Do("tap btnSupport", "answer Отправить письмо");
                Assert.StartsWith("SupportPage", session.Screen);
                session.Do("tap " + button);
                Assert.StartsWith("PlayGamePage2", session.Screen);
            }
            session.Do("tap btnSupport", "answer Отправить письмо", "tap lblSoltanex");
            Assert.StartsWith("SupportPage", session.Screen);
            session.Do("tap btnCancel");
            Assert.StartsWith("PlayGamePage2", session.Screen);

            var opened = session.Output.ToString();
            Assert.Contains("opened mailto:support@app.example", opened);
            Assert.Contains("opened https://t.me/example_support_bot?start=666", opened);
            Assert.Contains("opened https://vk.com/im?sel=-100000000", opened);
            Assert.Contains("opened https://appmaker.example/", opened);
        }
    }
}
