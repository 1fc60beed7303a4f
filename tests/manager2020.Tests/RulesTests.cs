using System.Linq;
using manager2020.models;
using Xunit;

namespace manager2020.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts from a new
        /// GameState.
        /// </summary>
        readonly GameState state = new GameState();

        string[] Ids(System.Collections.Generic.IEnumerable<Company> companies) => companies.Select(c => c.id).ToArray();

        Company Owned(string id) => state.GetCompanyById(id, 0);

        [Fact]
        public void AddCompany_KeepsBoardOrder_AndOneOfEach()
        {
            var player = new Player();
            // "20" is added twice but kept once, and the list follows board order rather than the
            // order of adding.
            foreach (var id in new[] { "19", "20", "18", "20" })
                player.AddCompany(state.availableCompanies.Single(c => c.id == id));

            Assert.Equal(new[] { "20", "18", "19" }, Ids(player.companies));
        }

        [Fact]
        public void SellCompanyToBank_PutsItBackInBoardOrder_AtLevel0_SwitchedOn()
        {
            state.BuyCompany("18", 0);
            state.BuyCompany("12", 0);
            state.BuyCompany("23", 0);
            var theatre = Owned("18");
            theatre.level = 3;
            theatre.bUpgrading = true;

            state.SellCompanyToBank("18", 0);
            state.SellCompanyToBank("23", 0);

            // 18 goes back between 20 and 19 in board order, while 23 lands last because it is
            // last on the board.
            Assert.Equal(new[] { "20", "18", "19", "13" }, Ids(state.availableCompanies.Take(4)));
            Assert.Equal("23", state.availableCompanies.Last().id);
            Assert.Equal(0, theatre.level);
            Assert.False(theatre.bUpgrading);
            Assert.Equal(new[] { "12" }, Ids(state.players[0].companies));
        }

        [Fact]
        public void SellCompanyToPlayer_MovesItIntoTheBuyersBoardOrder_SwitchedOn()
        {
            state.BuyCompany("19", 0);
            state.BuyCompany("12", 1);
            state.BuyCompany("20", 1);
            Owned("19").bUpgrading = true;

            state.SellCompanyToPlayer("19", 0, 1);

            Assert.Empty(state.players[0].companies);
            // 19 slots into the buyer's list by board order, not at the end.
            Assert.Equal(new[] { "20", "19", "12" }, Ids(state.players[1].companies));
            Assert.False(state.GetCompanyById("19", 1).bUpgrading);
        }

        [Fact]
        public void DisablePlayer_ReturnsEveryCompanyInBoardOrder_AtLevel0_SwitchedOn_AndLeavesAPlayerAlreadyOffAlone()
        {
            // Player 1 has to be active here, because disabling a player who is already off
            // returns nothing (see below).
            state.players[1].Active = true;
            state.BuyCompany("18", 1);
            state.BuyCompany("19", 1);
            state.BuyCompany("12", 1);
            state.GetCompanyById("18", 1).level = 2;
            state.GetCompanyById("19", 1).bUpgrading = true;

            state.DisablePlayer(1);

            Assert.False(state.players[1].Active);
            Assert.Empty(state.players[1].companies);
            // All 24 companies are in the bank again.
            Assert.Equal(24, state.availableCompanies.Count);
            Assert.Equal(Ids(state.availableCompanies.OrderBy(c => c.sortposition)), Ids(state.availableCompanies));
            Assert.All(state.availableCompanies, c => Assert.Equal(0, c.level));
            Assert.All(state.availableCompanies, c => Assert.False(c.bUpgrading));

            // Buying still works for a disabled player, and the second DisablePlayer leaves that
            // company where it is.
            state.BuyCompany("13", 1);
            state.DisablePlayer(1);
            Assert.Equal(new[] { "13" }, Ids(state.players[1].companies));
            Assert.Equal(23, state.availableCompanies.Count);
        }

        [Fact]
        public void ResetState_AgainStartsANewGame_WithEveryCompanyInTheBankOnce()
        {
            var fresh = Ids(state.availableCompanies);
            state.BuyCompany("18", 0);

            state.ResetState();

            Assert.Equal(fresh, Ids(state.availableCompanies));
            Assert.Empty(state.players[0].companies);
        }

        [Fact]
        public void Upgrades_StopAtLevel4()
        {
            state.BuyCompany("20", 0);
            // Every call reports true, even after the level has stopped at 4.
            for (var i = 0; i < 5; i++)
                Assert.True(state.UpgradeCompany("20", 0));
            Assert.Equal(4, Owned("20").level);
            // 18 is not owned, so it cannot be upgraded.
            Assert.False(state.UpgradeCompany("18", 0));

            state.UpgradeCompany(Owned("20"), 1);
            // A level outside 0..4 is ignored, so the level stays at 1.
            state.UpgradeCompany(Owned("20"), 5);
            Assert.Equal(1, Owned("20").level);
        }

        [Fact]
        public void BuyAndLookUp_ACompanyThatIsNotThere()
        {
            Assert.True(state.BuyCompany("20", 0));
            Assert.False(state.BuyCompany("20", 1));
            Assert.False(state.BuyCompany("99", 0));
            Assert.Empty(state.players[1].companies);
            Assert.Null(state.GetCompanyById("20", 1));
            Assert.Null(state.GetCompanyById("99", 0));
        }

        [Fact]
        public void CurrentRate_IsTheLevelsRateTimesTheGroupsCoefficient_DoubledForAWholeGroup_UpToTens()
        {
            state.iConjuncture = 0;
            state.BuyCompany("20", 0);
            state.BuyCompany("12", 0);
            Assert.Equal(70, Owned("20").currentRate);   // 50 x 1.4, theatres
            // Rates round up to the next ten, so 48 shows as 50, 364 as 370 and -25 as -20.
            Assert.Equal(50, Owned("12").currentRate);   // 80 x 0.6 = 48, museums

            state.iConjuncture = 5;
            Assert.Equal(-20, Owned("20").currentRate);  // 50 x -0.5 = -25

            state.iConjuncture = 0;
            state.BuyCompany("18", 0);
            state.BuyCompany("19", 0);
            // Owning 18, 19 and 20 completes the theatre group.
            Assert.Equal(140, Owned("20").currentRate);  // the whole group: x2
            Owned("18").level = 1;
            Assert.Equal(370, Owned("18").currentRate);  // 130 x 1.4 x 2 = 364
        }

        [Fact]
        public void Income_SkipsCompaniesSwitchedOff()
        {
            state.iConjuncture = 0;
            state.BuyCompany("20", 0);
            state.BuyCompany("12", 0);
            Owned("12").bUpgrading = true;

            // Only the theatre's 70 counts, because the switched-off museum earns nothing.
            Assert.Equal(70, state.players[0].Income);
        }

        [Fact]
        public void Capital_IsTheSellPricesAndHalfTheUpgradePricePerLevel_RoundedToTens()
        {
            state.BuyCompany("20", 0);
            state.BuyCompany("12", 0);
            Owned("12").level = 2;

            Assert.Equal(600 + 900 + 2 * 380, state.players[0].Capital);   // half of 750 is 375
        }
    }
}
