using System;

namespace FenteLio
{
    public class CalculationHelper
    {
        /// <summary>
        /// Conversion de PKCal en UBC
        /// </summary>
        public decimal PKCaltoUBC(decimal pkcal)
        {
            // 1 UBC equals 8000 PKCal here, so 16000 gives 2.
            return pkcal / 8000;
        }

        public decimal PKWtoUBC(decimal pkw)
        {
            return pkw / Convert.ToDecimal(9.303999868627521);
        }

        public decimal PKWtoPKCal(decimal pkw)
        {
            // This goes through double, so precision is lost beyond double range and large
            // decimals can throw on the way back.
            return Convert.ToDecimal(Convert.ToDouble(pkw) * 859.84524);
        }

        public decimal PKCaltoPKW(decimal pkcal)
        {
            return Convert.ToDecimal(Convert.ToDouble(pkcal) / 859.84524);
        }

        /// <summary>
        /// Arrondir montant HT
        /// </summary>
        public decimal RoundCts(decimal value, int roundcts)
        {
            // Rounds the magnitude half up to the nearest step of roundcts cents, then restores the
            // sign. With roundcts 5 (5-cent steps), 12.34 → floor(0.5 + 246.8) = 247 → 247 / 20 =
            // 12.35. A zero value or roundcts ≤ 0 is returned unchanged.
            if (roundcts > 0 && value != 0)
                return Math.Round(Math.Floor(0.5M * Math.Sign(Math.Abs(value)) + Math.Abs(value) * 100 / roundcts) / (100M / roundcts), 2) * Math.Sign(value);

            return value;
        }

        /// <summary>
        /// Calcul pourcentage
        /// </summary>
        public int Percent(double maxvalue, double currentvalue)
        {
            //évite division par 0. Retourne 100%
            if (maxvalue == 0)
                return 100;

            // The result is not clamped, so a current value above the maximum gives more than 100.
            // Convert.ToInt32 rounds half to even.
            return Convert.ToInt32(100 * currentvalue / maxvalue);
        }


        /// <summary>
        /// Calcul escompte
        /// </summary>
        public decimal Escompte(decimal value, decimal percent)
        {
            // The result is negative so it can be added as a deduction: 200 at 2% gives -4.
            return (value / 100 * percent) * -1;
        }
    }
}
