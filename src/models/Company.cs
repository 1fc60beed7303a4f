/*
 * Models a company a player can own and upgrade, deriving its rate, images and sell price from a
 * per-level rate table and the shared game state. The level's rate is scaled by the active
 * conjuncture's coefficient for the group type and doubled when GameState.IsAllInGroup is true.
 * Upgrade prices come from the group. Built without arguments, a company has no game state and
 * level -1, which gives empty image names and a zero rate.
 */
using System;
using Xamarin.Forms;

namespace manager2020.models
{
    public class Company
    {
        /// <summary>
        /// Base rate for each level, indexed by level 0 to 4 and filled by the five-argument
        /// constructor.
        /// </summary>
        private double[] rates = new double[5];
        GameState gameState;

        public string name { get; set; }
        public string image {
            get
            {
                if (gameState != null)
                    return gameState.sCurrentVersionPrefix + sortposition.ToString()+".png";
                else
                    return "";
            }
            set { }
        }
        public string imageUpgrading {
            get {
                if (gameState != null)
                    return gameState.sCurrentVersionPrefix + sortposition.ToString() + "off.png";
                else
                    return "";
            }
            set { }
        }
        public string id { get; set; }
        public int sortposition { get; set; }
        public CompanyGroup group { get; set; }
        public double price { get; set; }
        public double sellprice { get; set; }
        // [0] - level0
        // [1] - level1
        // [2] - level2
        // [3] - level3
        // [4] - level4 (when all companies in this group is upgraded)
        public int level { get; set; }
        public bool bUpgrading { get; set; }
        public double UpgradePrice
        {
            get
            {
                return group.UpgradePrice;
            }
        }
        public double currentRate
        {
            get
            {
                double dRate = 0;
                if (level >= 0)
                {
                    // Level -1 skips these lookups, so the placeholder with no game state yields
                    // 0. Example: rate 25 times coefficient 1.3 is 32.5, doubled for a full group
                    // to 65, then rounded up to the next multiple of 10, giving 70.
                    dRate = rates[level] * gameState.dictConjuncts[gameState.iConjuncture].dCoeff[group.type];
                    if(isAllInGroup)
                        dRate = dRate * 2;
                    dRate = dRate / 10;
                    dRate = Math.Ceiling(dRate);
                    dRate = dRate * 10;
                }
                return dRate;
            }
        }
        public double upgradeSellPrice
        {
            get
            {
                // Half the group's upgrade price, rounded to tens with banker's rounding. Orange
                // 750 gives 37.5, which rounds to 38, so 380. Red 1250 gives 62.5, which rounds to
                // 62, so 620.
                return (Math.Round(group.UpgradePrice / 2 / 10, MidpointRounding.ToEven))*10;
            }
        }
        public string currentRateS
        {
            get
            {
                return string.Format("{0} MP", currentRate);
            }
        }
        public double Income
        {
            get
            {
                // Nonzero only while bUpgrading is set. It then returns the unscaled rate for the
                // level, without the conjuncture coefficient or the group doubling.
                if (bUpgrading)
                {
                    if (!((price + level) >= 0))
                        return 0;

                    return rates[level];
                }
                return 0;
            }
        }

        public bool Upgrade1
        {
            get
            {
                return level == 1;
            }
        }
        public bool Upgrade2
        {
            get
            {
                return level == 2;
            }
        }
        public bool Upgrade3
        {
            get
            {
                return level == 3;
            }
        }
        public bool Upgrade4
        {
            get
            {
                return level == 4;
            }
        }

        public bool isAllInGroup
        {
            get
            {
                return gameState.IsAllInGroup(this);
            }
        }

        public string Group2X
        {
            get
            {
                return group.Group2X;
            }
        }

        public Company(GameState state, double d0, double d1, double d2, double d3, double dM)
        {

            level = 0;
            rates[0] = d0;
            rates[1] = d1;
            rates[2] = d2;
            rates[3] = d3;
            rates[4] = dM;
            gameState = state;
            bUpgrading = false;
        }

        public Company()
        {
            level = -1;
            bUpgrading = false;
        }
    }
}
