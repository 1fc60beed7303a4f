/*
 * Holds one conjuncture: a type number and a multiplier for each of the eight group types.
 * Company.currentRate reads the multiplier by the company's group type.
 */
using System.Collections.Generic;

namespace manager2020.models
{
    public class Conjunct
    {
        public int iType { get; set; }
        public Dictionary<CompanyGroupTypes, double> dCoeff;

        public Conjunct(int type, double dYellow, double dOrange, double dRose,
            double dRed, double dLime, double dGreen, double dBlue, double dPurple)
        {
            iType = type;
            // Each type is added once, so Add never meets a duplicate key and every group type has
            // an entry.
            dCoeff = new Dictionary<CompanyGroupTypes, double>();
            dCoeff.Add(CompanyGroupTypes.yellow, dYellow);
            dCoeff.Add(CompanyGroupTypes.orange, dOrange);
            dCoeff.Add(CompanyGroupTypes.rose, dRose);
            dCoeff.Add(CompanyGroupTypes.red, dRed);
            dCoeff.Add(CompanyGroupTypes.lime, dLime);
            dCoeff.Add(CompanyGroupTypes.green, dGreen);
            dCoeff.Add(CompanyGroupTypes.blue, dBlue);
            dCoeff.Add(CompanyGroupTypes.purple, dPurple);
        }
    }
}
