/*
 * Holds the state of one game: five player slots, the bank's unowned companies, the eight company
 * groups, ten conjuncture entries and an income multiplier. ResetState rebuilds all of the
 * catalogue data, so each reset produces fresh Company objects. Ownership moves between
 * availableCompanies and a player's companies through BuyCompany, SellCompanyToBank,
 * SellCompanyToPlayer and DisablePlayer. Each of these removes a company from one list before
 * adding it to the other. Most mutators raise OnStateChanged so bound views can refresh. The
 * constructor must create the players and collections before it calls ResetState, because
 * ResetState clears them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace manager2020.models
{
    public class GameState
    {
        /// <summary>
        /// Sets the size of players, and ActivePlayers loops to the same bound, so the two always
        /// agree.
        /// </summary>
        private const int CONST_CNT_MAX_GAME_PLAYERS = 5;

        /// <summary>
        /// The bank's unowned companies, kept in ascending sortposition. ResetState adds them in
        /// that order, and the sell and disable paths reinsert companies by position.
        /// </summary>
        public ObservableCollection<Company> availableCompanies { get; set; }
        public Dictionary<CompanyGroupTypes, CompanyGroup> groupTypes;
        public Dictionary<CompanyGroupTypes, Company> availableCompaniesByGroup;
        /// <summary>
        /// An index into dMultipliers, not a factor. The default of 1 selects 1.0.
        /// </summary>
        private int _iCurrentMultiplier = 1;

        public int iCurrentMultiplier
        {
            get => _iCurrentMultiplier;
            // Raises OnStateChanged on every assignment, even when the value does not change.
            set
            {
                _iCurrentMultiplier = value;
                OnStateChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }
        public double[] dMultipliers = { 0.5, 1, 1.5 };
        /// <summary>
        /// Example: iCurrentMultiplier 0 gives 0.5 and 2 gives 1.5. Any index outside 0..2 throws
        /// IndexOutOfRangeException when read.
        /// </summary>
        public double dIncomeMultiplier => dMultipliers[iCurrentMultiplier];
        public string sTest;
        /// <summary>
        /// A value of -1 means no conjuncture is chosen. Values of 0 or more select a conjuncture;
        /// the two properties below are exact opposites of each other.
        /// </summary>
        private int _iConjuncture = -1;
        public  bool IsConjSelected { get => _iConjuncture >= 0; }
        public  bool IsConjNotSelected { get => _iConjuncture < 0; } 
        public int iConjuncture
        {
            get => _iConjuncture;
            set
            {
                _iConjuncture = value;
                OnStateChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Counts the slots whose Active flag is set. Slots are never removed, so the result ranges
        /// from 0 to 5.
        /// </summary>
        public int ActivePlayers {
            get {
                int res = 0;
                for (int i = 0; i < CONST_CNT_MAX_GAME_PLAYERS; ++i) {
                    if ( players[i].Active ) {
                        ++res;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Fixed slots. The constructor fills each one with a Player, and methods taking iPlayer
        /// index this array directly, so only 0..4 are valid.
        /// </summary>
        public Player[] players = new Player[CONST_CNT_MAX_GAME_PLAYERS];
        /// <summary>
        /// A plain field, so changing it raises no event. Callers can use RaiseUpdate to notify
        /// views. IsAllInGroup reads this rather than the owner of the company.
        /// </summary>
        public int iCurrentPlayer;

        /// <summary>
        /// Keyed 0..9. Each key matches the first constructor argument of its Conjunct in
        /// initConjuncts.
        /// </summary>
        public Dictionary<int, Conjunct> dictConjuncts = new Dictionary<int, Conjunct>();

        public string sCurrentVersionPrefix; //префикс имени файлов относительно версии игры
        /// <summary>
        /// Invoked with ?. throughout, so calls made from the constructor with no subscribers do
        /// nothing.
        /// </summary>
        public event System.EventHandler OnStateChanged;

        /// <summary>
        /// SetGameVersion selects an entry by index. Index 0 is the default set in the constructor.
        /// </summary>
        private string[] gameVersions = { "company", "dirpro" };

        public GameState()
        {
            // Set before ResetState, because ResetState reads the prefix when it builds the first
            // company.
            sCurrentVersionPrefix = gameVersions[0];
            availableCompanies = new ObservableCollection<Company>();
            groupTypes = new Dictionary<CompanyGroupTypes, CompanyGroup>();
            availableCompaniesByGroup = new Dictionary<CompanyGroupTypes, Company>();

            // Must run before ResetState, which calls pl.companies.Clear() on every slot and would
            // hit null otherwise.
            for (int i = 0; i < players.Length; i++) players[i] = new Player(); //инициализация игроков
            loadSettings();
            
            // Fills the groups, conjunctures and companies. Its setter calls raise OnStateChanged,
            // but nothing is subscribed yet.
            ResetState();
            sTest = "test1";

        }

        /// <summary>
        /// Only swaps the prefix. It raises no event and rebuilds nothing, so in this class the new
        /// prefix affects image names only on the next ResetState. An index other than 0 or 1
        /// throws.
        /// </summary>
        public void SetGameVersion(int iIndex)
        {
            sCurrentVersionPrefix = gameVersions[iIndex];
        }

        /// <summary>
        /// Returns every slot to inactive with no companies, then rebuilds all companies, groups
        /// and conjunctures from scratch. Company objects held from before a reset are no longer in
        /// any list here.
        /// </summary>
        public void ResetState()
        {
            // Uses the properties rather than the fields, so each of these two lines raises
            // OnStateChanged.
            iConjuncture = -1;
            
            iCurrentMultiplier = 1;

            // The Player objects are kept and only emptied, so references to players[i] stay valid
            // across a reset.
            foreach (var pl in players)
            {
                pl.Active = false;
                pl.Name = null;
                pl.companies.Clear();
            }

            iCurrentPlayer = 0;
            // The clears must come before initConjuncts and initGroups, because Dictionary.Add
            // throws ArgumentException on a key that is already present.
            dictConjuncts.Clear();
            groupTypes.Clear();
            availableCompanies.Clear();
            initConjuncts();
            initGroups();

            // This needs initGroups to have run. Indexing a missing key throws
            // KeyNotFoundException.
            var group = groupTypes[CompanyGroupTypes.yellow];
            // Companies are created in ascending sortposition from 0 to 23, three per group, so
            // availableCompanies starts sorted. Each company is added both to the bank list and to
            // its group's companies.
            var c = new Company(this, 50, 110, 220, 400, 700)
            {
                name = "МДТ Театр Европы",
                image = sCurrentVersionPrefix + "20.png",
                imageUpgrading = sCurrentVersionPrefix + "20off.png",
                id = "20",
                sortposition = 0,
                price = 800,
                sellprice = 600,
                group = group
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.yellow].companies.Add(c);

            c = new Company(this, 60, 130, 240, 450, 800)
            {
                name = "БДТ",
                id = "18",
                sortposition = 1,
                price = 900,
                sellprice = 680,
                group = group,
                image = "company18.png",
                imageUpgrading = "company18off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.yellow].companies.Add(c);

            c = new Company(this, 70, 150, 270, 500, 850)
            {
                name = "Мариинский театр",
                id = "19",
                sortposition = 2,
                price = 1000,
                sellprice = 750,
                group = group,
                image = "company19.png",
                imageUpgrading = "company19off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.yellow].companies.Add(c);

            group = groupTypes[CompanyGroupTypes.orange];
            c = new Company(this, 80, 170, 330, 600, 1050)
            {
                name = "Кунсткамера",
                id = "12",
                sortposition = 3,
                price = 1200,
                sellprice = 900,
                group = group,
                image = "company12.png",
                imageUpgrading = "company12off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.orange].companies.Add(c);

            c = new Company(this, 90, 190, 360, 650, 1150)
            {
                name = "Русский музей",
                id = "13",
                sortposition = 4,
                price = 1300,
                sellprice = 980,
                group = group,
                image = "company13.png",
                imageUpgrading = "company13off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.orange].companies.Add(c);

            c = new Company(this, 110, 220, 400, 700, 1250)
            {
                name = "Эрмитаж",
                id = "14",
                sortposition = 5,
                price = 1500,
                sellprice = 1130,
                group = group,
                image = "company14.png",
                imageUpgrading = "company14off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.orange].companies.Add(c);

            group = groupTypes[CompanyGroupTypes.rose];
            c = new Company(this, 120, 260, 500, 850, 1550)
            {
                name = "ИТМО",
                id = "2",
                sortposition = 6,
                price = 1600,
                sellprice = 1350,
                group = group,
                image = "company2.png",
                imageUpgrading = "company2off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.rose].companies.Add(c);

            c = new Company(this, 140, 300, 550, 950, 1650)
            {
                name = "СПбГУ",
                id = "0",
                sortposition = 7,
                price = 1800,
                sellprice = 1500,
                group = group,
                image = "company0.png",
                imageUpgrading = "company0off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.rose].companies.Add(c);

            c = new Company(this, 100, 230, 450, 800, 1400)
            {
                name = "ПОЛИТЕХ",
                id = "1",
                sortposition = 8,
                price = 2000,
                sellprice = 1200,
                group = group,
                image = "company1.png",
                imageUpgrading = "company1off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.rose].companies.Add(c);


            group = groupTypes[CompanyGroupTypes.red];
            c = new Company(this, 140, 310, 580, 1000, 1800)
            {
                name = "СКК Ледовый",
                id = "10",
                sortposition = 9,
                price = 2200,
                sellprice = 1650,
                group = group,
                image = "company10.png",
                imageUpgrading = "company10off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.red].companies.Add(c);

            c = new Company(this, 160, 340, 640, 1100, 2000)
            {
                name = "Стадион Петровский",
                id = "9",
                sortposition = 10,
                price = 2400,
                sellprice = 1800,
                group = group,
                image = "company9.png",
                imageUpgrading = "company9off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.red].companies.Add(c);

            c = new Company(this, 190, 390, 700, 1200, 2200)
            {
                name = "Стадион Крестовский",
                id = "11",
                sortposition = 11,
                price = 2700,
                sellprice = 2000,
                group = group,
                image = "company11.png",
                imageUpgrading = "company11off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.red].companies.Add(c);

            group = groupTypes[CompanyGroupTypes.lime];
            c = new Company(this, 180, 400, 720, 1250, 2300)
            {
                name = "Гостиница Англетер",
                id = "7",
                sortposition = 12,
                price = 2800,
                sellprice = 2100,
                group = group,
                image = "company7.png",
                imageUpgrading = "company7off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.lime].companies.Add(c);

            c = new Company(this, 200, 420, 770, 1300, 2400)
            {
                name = "Гостиница Астория",
                id = "6",
                sortposition = 13,
                price = 2900,
                sellprice = 2200,
                group = group,
                image = "company6.png",
                imageUpgrading = "company6off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.lime].companies.Add(c);

            c = new Company(this, 220, 460, 830, 1400, 2600)
            {
                name = "Гранд-отель Европа",
                id = "8",
                sortposition = 14,
                price = 3100,
                sellprice = 2350,
                group = group,
                image = "company8.png",
                imageUpgrading = "company8off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.lime].companies.Add(c);

            group = groupTypes[CompanyGroupTypes.green];
            c = new Company(this, 230, 470, 850, 1450, 2600)
            {
                name = "Гостинный Двор",
                id = "15",
                sortposition = 15,
                price = 3300,
                sellprice = 2500,
                group = group,
                image = "company15.png",
                imageUpgrading = "company15off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.green].companies.Add(c);

            c = new Company(this, 240, 500, 910, 1550, 2800)
            {
                name = "ДЛТ",
                id = "16",
                sortposition = 16,
                price = 3500,
                sellprice = 2650,
                group = group,
                image = "company16.png",
                imageUpgrading = "company16off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.green].companies.Add(c);

            c = new Company(this, 270, 540, 1000, 1650, 3000)
            {
                name = "ТЦ Галерея",
                id = "17",
                sortposition = 17,
                price = 3700,
                sellprice = 2800,
                group = group,
                image = "company17.png",
                imageUpgrading = "company17off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.green].companies.Add(c);

            group = groupTypes[CompanyGroupTypes.blue];
            c = new Company(this, 260, 530, 1000, 1700, 3000)
            {
                name = "Йота",
                id = "5",
                sortposition = 18,
                price = 3900,
                sellprice = 2900,
                group = group,
                image = "company5.png",
                imageUpgrading = "company5off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.blue].companies.Add(c);

            c = new Company(this, 280, 580, 1100, 1800, 3200)
            {
                name = "Мегафон",
                id = "3",
                sortposition = 19,
                price = 4100,
                sellprice = 3100,
                group = group,
                image = "company3.png",
                imageUpgrading = "company3off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.blue].companies.Add(c);

            c = new Company(this, 310, 630, 1150, 1900, 3400)
            {
                name = "ВК",
                id = "4",
                sortposition = 20,
                price = 4300,
                sellprice = 3200,
                group = group,
                image = "company4.png",
                imageUpgrading = "company4off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.blue].companies.Add(c);

            group = groupTypes[CompanyGroupTypes.purple];
            c = new Company(this, 310, 630, 1200, 2000, 3700)
            {
                name = "Электросила",
                id = "22",
                sortposition = 21,
                price = 4500,
                sellprice = 3400,
                group = group,
                image = "company22.png",
                imageUpgrading = "company22off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.purple].companies.Add(c);

            c = new Company(this, 320, 680, 1300, 2200, 3900)
            {
                name = "Ленэнерго",
                id = "21",
                sortposition = 22,
                price = 4700,
                sellprice = 3500,
                group = group,
                image = "company21.png",
                imageUpgrading = "company21off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.purple].companies.Add(c);

            c = new Company(this, 360, 750, 1400, 2300, 4200)
            {
                name = "Газпром",
                id = "23",
                sortposition = 23,
                price = 5000,
                sellprice = 3750,
                group = group,
                image = "company23.png",
                imageUpgrading = "company23off.png"
            };
            availableCompanies.Add(c);
            groupTypes[CompanyGroupTypes.purple].companies.Add(c);
        }

        /// <summary>
        /// Returns every company of an active player to the bank, resets each one, and then marks
        /// the slot inactive. Calling it on an inactive slot does nothing and raises no event.
        /// </summary>
        public void DisablePlayer(int iPlayer)
        {

            if (!players[iPlayer].Active) return;

            ObservableCollection<Company> playerCompanies = players[iPlayer].companies;
            // Iterates over a copy because RemoveCompany changes playerCompanies. Removing from an
            // ObservableCollection while enumerating it throws InvalidOperationException.
            foreach (Company c in new List<Company>(playerCompanies))
            {
                bool bFound = false;
                players[iPlayer].RemoveCompany(c);
                // Returned companies lose their upgrades and upgrading flag, the same as in
                // SellCompanyToBank.
                c.level = 0;
                c.bUpgrading = false;

                // Inserts before the first bank entry with a higher sortposition. Example: for
                // bank positions [0, 1, 5, 7] and a company at 3, the loop stops at i = 2 and the
                // result is [0, 1, 3, 5, 7]. If no entry is higher, the company is appended.
                for (int i = 0; i < availableCompanies.Count; i++)
                {
                    if (c.sortposition < availableCompanies[i].sortposition)
                    {
                        this.availableCompanies.Insert(i, c);
                        bFound = true;
                        break;
                    }
                }
                if (!bFound) this.availableCompanies.Add(c);
            }
            // Deactivation happens after the loop, so an interrupted loop would leave the player
            // still active.
            players[iPlayer].Active = false;

            OnStateChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void loadSettings()
        {
            var assembly = IntrospectionExtensions.GetTypeInfo(typeof(PlayGamePage)).Assembly;
            string sResource = "manager2020.gamesettings.json";
            using (Stream stream = assembly.GetManifestResourceStream(sResource))
            using (StreamReader reader = new StreamReader(stream))
            {
                string result = reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Builds ten entries keyed 0..9. The double arguments are passed to Conjunct as they
        /// stand.
        /// </summary>
        private void initConjuncts()
        {
            Conjunct c = new Conjunct(0, 1.4, 0.6, 1.5, 1.8, 0, 1, 1.4, 0.8);
            dictConjuncts.Add(0, c);

            c = new Conjunct(1, 0.5, 0.8, 1, -0.6, 1.8, 1.2, 1.6, 1.5);
            dictConjuncts.Add(1, c);

            c = new Conjunct(2, 0.6, 1.5, 1.2, 0.2, 0.4, 1.4, 0.6, 1.5);
            dictConjuncts.Add(2, c);

            c = new Conjunct(3, 1.1, -0.2, 1.6, 1.5, 1.2, 1.4, 0.4, 1.4);
            dictConjuncts.Add(3, c);

            c = new Conjunct(4, 0.8, 0.8, 1.4, 1.0, 1.5, 0.4, 0.8, 0.8);
            dictConjuncts.Add(4, c);

            c = new Conjunct(5, -0.5, -1.0, -1.0, -1.5, -0.5, -1.5, 1.5, -0.5);
            dictConjuncts.Add(5, c);

            c = new Conjunct(6, 1.5, 1.5, 2.0, 2.0, 1.5, 2.5, 0.5, 1.5);
            dictConjuncts.Add(6, c);

            c = new Conjunct(7, 1.4, 1.2, 0.8, 1.0, 1.4, 0.6, 2.0, -0.3);
            dictConjuncts.Add(7, c);

            c = new Conjunct(8, 1.0, 1.2, 0.8, 1.4, 0.8, -0.4, 1.2, 1.4);
            dictConjuncts.Add(8, c);

            c = new Conjunct(9, 1.2, 1.8, -0.4, 1.2, 0.6, 1.8, 1.0, 0.5);
            dictConjuncts.Add(9, c);
        }

        /// <summary>
        /// Creates eight groups with sortposition 0..7, each keyed by its own type. ResetState
        /// looks up all eight keys afterwards.
        /// </summary>
        private void initGroups()
        {
            // Инициализация групп компаний
            CompanyGroup group = new CompanyGroup();
            group.name = "Театры";
            group.sortposition = 0;
            group.type = CompanyGroupTypes.yellow;
            group.color = Color.Yellow;
            groupTypes.Add(CompanyGroupTypes.yellow, group);

            group = new CompanyGroup();
            group.name = "Музеи";
            group.sortposition = 1;
            group.type = CompanyGroupTypes.orange;
            group.color = Color.Orange;
            groupTypes.Add(group.type, group);

            group = new CompanyGroup();
            group.name = "Университеты";
            group.sortposition = 2;
            group.type = CompanyGroupTypes.rose;
            group.color = Color.Pink;
            groupTypes.Add(group.type, group);

            group = new CompanyGroup();
            group.name = "Стадионы";
            group.sortposition = 3;
            group.type = CompanyGroupTypes.red;
            group.color = Color.Red;
            groupTypes.Add(group.type, group);

            group = new CompanyGroup();
            group.name = "Гостиницы";
            group.sortposition = 4;
            group.type = CompanyGroupTypes.lime;
            group.color = Color.LimeGreen;
            groupTypes.Add(group.type, group);

            group = new CompanyGroup();
            group.name = "Торговые центры";
            group.sortposition = 5;
            group.type = CompanyGroupTypes.green;
            group.color = Color.Green;
            groupTypes.Add(group.type, group);

            group = new CompanyGroup();
            group.name = "Мобильный оператор";
            group.sortposition = 6;
            group.type = CompanyGroupTypes.blue;
            group.color = Color.Blue;
            groupTypes.Add(group.type, group);

            group = new CompanyGroup();
            group.name = "Промышленность";
            group.sortposition = 7;
            group.type = CompanyGroupTypes.purple;
            group.color = Color.Purple;
            groupTypes.Add(group.type, group);
        }

        /// <summary>
        /// Moves a company from the bank to the player and returns true. It returns false, with no
        /// event, when no bank entry has that id, for example when the company is already owned.
        /// </summary>
        public bool BuyCompany(string sId, int iPlayer)
        {
            foreach (var item in availableCompanies)
            {
                if (item.id == sId)
                {
                    // Removing during the foreach is only safe because the method returns before
                    // the enumerator advances again.
                    this.availableCompanies.Remove(item);
                    players[iPlayer].AddCompany(item);
                    OnStateChanged?.Invoke(this, System.EventArgs.Empty);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a company owned by iPlayer to the bank at its sorted position, with its level
        /// reset to 0. If that player does not own the id, GetCompanyById returns null and nothing
        /// happens.
        /// </summary>
        public void SellCompanyToBank(string sId, int iPlayer)
        {
            Company c = GetCompanyById(sId, iPlayer);
            if (c == null) return;

            bool bFound = false;
            players[iPlayer].RemoveCompany(c);
            c.level = 0;
            c.bUpgrading = false;

            for (int i = 0; i < availableCompanies.Count; i++)
            {
                if (c.sortposition < availableCompanies[i].sortposition)
                {
                    availableCompanies.Insert(i, c);
                    bFound = true;
                    break;
                }
            }
            if (!bFound) this.availableCompanies.Add(c);
            OnStateChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Moves an owned company straight from seller to buyer. Unlike a sale to the bank, the
        /// level is kept; only bUpgrading is cleared. The bank list is not touched.
        /// </summary>
        public void SellCompanyToPlayer(string sId, int iSeller, int iBuyer)
        {

            Company c = GetCompanyById(sId, iSeller);
            if (c == null) return;

            c.bUpgrading = false;
            players[iSeller].RemoveCompany(c);
            players[iBuyer].AddCompany(c);
            
            OnStateChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Raises the level of an owned company by one, up to 4. It returns true whenever the id is
        /// found, including at level 4, where nothing changes and no event fires. It returns false
        /// if iPlayer does not own the id.
        /// </summary>
        public bool UpgradeCompany(string sId, int iPlayer)
        {
            foreach (var item in players[iPlayer].companies)
            {
                if (item.id == sId)
                {
                    if (item.level < 4)
                    {
                        item.level++;
                        OnStateChanged?.Invoke(this, System.EventArgs.Empty);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Assigns iLevel as given and returns true, or returns false if iPlayer does not own the
        /// id.
        /// </summary>
        public bool SetUpgradeCompany(string sId, int iPlayer, int iLevel)
        {
            foreach (var item in players[iPlayer].companies)
            {
                if (item.id == sId)
                {
                    item.level = iLevel;
                    OnStateChanged?.Invoke(this, System.EventArgs.Empty);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Acts on the Company object directly, without checking who owns it. Levels above 4 are
        /// ignored and raise no event.
        /// </summary>
        public void UpgradeCompany(Company c, int iLevel)
        {
            if (iLevel > 4) return;

            c.level = iLevel;
            OnStateChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Searches only the given player's companies and returns null on a miss. The two sell
        /// methods rely on that null to do nothing.
        /// </summary>
        public Company GetCompanyById(string sId, int iPlayer)
        {
            foreach (var item in players[iPlayer].companies)
            {
                if (item.id == sId)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts companies of the current player whose group is the same object as c.group. Every
        /// group built in ResetState has three companies, so a count of 3 means the whole group.
        /// Example: owning two of a group gives 2, so the result is false.
        /// </summary>
        public bool IsAllInGroup(Company c)
        {
            int count = 0;
            foreach (Company ic in players[iCurrentPlayer].companies)
            {
                if (ic.group == c.group) count++;
            }
            return count == 3;
        }

        /// <summary>
        /// Lets callers notify views after changing plain fields such as iCurrentPlayer, which
        /// raise no event themselves.
        /// </summary>
        public void RaiseUpdate()
        {
            OnStateChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
