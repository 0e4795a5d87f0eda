/*
 * Reports true when a string holds any character outside 0-9; empty input gives false.
 */
using System.Text.RegularExpressions;

namespace FenteLio
{
    public class ValidationHelper
    {
        public bool ValidateNumber(string value)
        {
            Regex reg = new Regex("[^0-9]+");
            return reg.IsMatch(value);
        }
    }
}
