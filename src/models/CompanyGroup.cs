/*
 * Holds a group of companies and maps its type to a fixed upgrade price and to an image file name
 * exposed as Group2X. Company reads both through its group reference, so companies sharing a group
 * share these values. Prices rise with the order of types in the switch, from 500 for yellow to
 * 2500 for purple.
 */
using Xamarin.Forms;

namespace manager2020.models
{
    public class CompanyGroup
    {
        public string name { get; set; }
        public CompanyGroupTypes type { get; set; }
        public int sortposition { get; set; }
        public Color color { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<Company> companies { get; set; }
        public CompanyGroup()
        {
            // Created here so companies can be added without a null check. Because the collection
            // is observable, additions and removals raise change notifications.
            companies = new System.Collections.ObjectModel.ObservableCollection<Company>();
        }
        /// <summary>
        /// A type not listed in the switch keeps the initial 0, which also makes
        /// Company.upgradeSellPrice 0.
        /// </summary>
        public double UpgradePrice
        {
            get
            {
                double dPrice = 0;

                switch (type)
                {
                    case CompanyGroupTypes.yellow:
                        dPrice = 500;
                        break;
                    case CompanyGroupTypes.orange:
                        dPrice = 750;
                        break;
                    case CompanyGroupTypes.rose:
                        dPrice = 1000;
                        break;
                    case CompanyGroupTypes.red:
                        dPrice = 1250;
                        break;
                    case CompanyGroupTypes.lime:
                        dPrice = 1500;
                        break;
                    case CompanyGroupTypes.green:
                        dPrice = 1750;
                        break;
                    case CompanyGroupTypes.blue:
                        dPrice = 2000;
                        break;
                    case CompanyGroupTypes.purple:
                        dPrice = 2500;
                        break;
                }

                return dPrice;
            }
        }
        public string Group2X
        {
            get
            {
                // Each listed type maps to its own file, numbered 1 to 8 in the same order as the
                // price table. Any other type returns an empty string.
                string s = "";
                switch (type)
                {
                    case CompanyGroupTypes.yellow:
                        s = "x2c1.png";
                        break;
                    case CompanyGroupTypes.orange:
                        s = "x2c2.png";
                        break;
                    case CompanyGroupTypes.rose:
                        s = "x2c3.png";
                        break;
                    case CompanyGroupTypes.red:
                        s = "x2c4.png";
                        break;
                    case CompanyGroupTypes.lime:
                        s = "x2c5.png";
                        break;
                    case CompanyGroupTypes.green:
                        s = "x2c6.png";
                        break;
                    case CompanyGroupTypes.blue:
                        s = "x2c7.png";
                        break;
                    case CompanyGroupTypes.purple:
                        s = "x2c8.png";
                        break;
                }
                return s;
            }
        }
    }
}
