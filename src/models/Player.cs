/*
 * A player in one slot of GameState, holding an ObservableCollection of owned companies that
 * GameState adds to and removes from. AddCompany keeps the list sorted by sortposition. Income and
 * Capital are recomputed from the list on every read, so they never go stale.
 */
using System.Collections.ObjectModel;

namespace manager2020.models
{
    public class Player
    {
        public ObservableCollection<Company> companies { get; set; }
        public bool Active;
        public string Name;

        public double Income
        {
            get
            {
                double res = 0;
                foreach (Company c in companies)
                {
                    if (!c.bUpgrading)
                    {
                        // Companies with bUpgrading set are skipped, so they add nothing to
                        // income.
                        res += c.currentRate;
                    }
                }
                return res;
            }

        }

        public double Capital
        {
            get
            {
                double res = 0;

                foreach (Company c in companies)
                {
                    res += c.sellprice;
                    if (c.level > 0)
                    {
                        // Adds upgradeSellPrice once per level. Example: sellprice 600, level 2
                        // and upgradeSellPrice 100 give 800.
                        for (int i = c.level; i > 0; i--)
                        {
                            res += c.upgradeSellPrice;
                        }
                    }
                }

                return res;
            }
        }


        public Player()
        {
            this.companies = new ObservableCollection<Company>();
        }

        /// <summary>
        /// Ignores a company already in the list, compared by reference. Otherwise it inserts the
        /// company before the first entry with a higher sortposition, or appends it.
        /// </summary>
        public void AddCompany(Company c)
        {
            foreach (var item in companies)
            {
                if (item == c) return;
            }

            for (int i = 0; i < companies.Count; i++)
            {
                if (c.sortposition < companies[i].sortposition)
                {
                    companies.Insert(i, c);
                    return;
                }
            }
            this.companies.Add(c);
        }

        public void RemoveCompany(Company c)
        {
            this.companies.Remove(c);
        }
    }
}
