#region using

using System;
using System.Data.SQLite;
using System.Globalization;

#endregion

namespace FenteLio
{
    public class TypeHelper
    {
        /// <summary>
        /// This method converts the type.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="type">The type to convert to.</param>
        /// <returns>The converted type.</returns>
        public object ConvertType(object value, string type)
        {
            // Handle Null 
            if (value != null && value != DBNull.Value)
            {
                // Handle Guid
                if (type.Equals("System.Guid"))
                {
                    // Cast sonst geht das nicht
                    return new Guid(value.ToString());
                }
                // Type.GetType resolves names without an assembly qualifier only for core library
                // types, which is all TransformSqlServerTypeToDotnetType returns. Guid is handled
                // above because Convert.ChangeType needs IConvertible, which Guid lacks.
                // Conversion uses the current culture.
                return Convert.ChangeType(value, Type.GetType(type));
            }
            // Null and DBNull give the type's default, e.g. 0 for System.Int32 and an empty string
            // for System.String.
            return GetDefaultValue(Type.GetType(type));
        }

        #region helper
        /// <summary>
        /// Changes the type of a value.
        /// </summary>
        /// <param name="value">The value in the base type.</param>
        /// <param name="type">The desired type.</param>
        /// <returns>The value in the desired type.</returns>
        public object ChangeType(object value, Type type)
        {
            // Handle GUID
            if (type.Equals(typeof(Guid)))
            {
                // Accepts any value whose ToString is a Guid format; a null value throws.
                return new Guid(value.ToString());
            }
            // Handle String
            if (type.Equals(typeof(string)))
            {
                return value.ToString();
            }
            // Handle short (Int16)
            if (type.Equals(typeof(short)))
            {
                // These Convert calls turn a null value into 0 and throw on out-of-range input,
                // e.g. 40000 here.
                return Convert.ToInt16(value);
            }
            // Handle Int 32
            if (type.Equals(typeof(int)))
            {
                return Convert.ToInt32(value);
            }
            // Handle Int 64
            if (type.Equals(typeof(long)))
            {
                return Convert.ToInt64(value);
            }
            // Handle Decimal
            if (type.Equals(typeof(decimal)))
            {
                return Convert.ToDecimal(value);
            }
            // Handle Bool
            if (type.Equals(typeof(bool)))
            {
                return Convert.ToBoolean(value);
            }
            // Handle DateTime
            if (type.Equals(typeof(DateTime)))
            {
                return Convert.ToDateTime(value);
            }
            // Unlisted types such as double or byte[] pass through unconverted.
            return value;
        }
        #endregion

        /// <summary>
        /// Value types give their zero value (0, false, Guid.Empty); string gives an empty string
        /// instead of null; any other reference type gets a new plain object, which is not an
        /// instance of t.
        /// </summary>
        public object GetDefaultValue(Type t)
        {
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }

            if (t.Name.Equals("String"))
            {
                return string.Empty;
            }

            return new object();
        }

        /// <summary>
        /// Creates a Type e.g. EnterpriseDocument from the string representation of the type.
        /// This requires a namespace of the current shared resource in which the current entity is 
        /// stored e.g: namespace SharedResourceName.Entities, this is passed by parameter.
        /// </summary>
        /// <param name="strType">The string representation e.g. EnterpriseDocument</param>
        /// <param name="namespaceToUse">SharedResourceName.Entities</param>
        /// <returns></returns>
        public Type GetTypeFromStringRepresentation(string strType, string namespaceToUse)
        {
            // Create the typename e.g. SharedResourceName.Entities.EnterpriseDocument
            var type =
                Type.GetType(string.Format(
                    namespaceToUse + ".Entities.{0}, " + namespaceToUse + ", Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
                    strType));
            // This is done to be sure that the assembly is loaded
            // Maybe the assembly cannot be loaded when the create instance 
            // is invoked.
            Activator.CreateInstance(type);

            return type;
        }

        #region TryXX

        /// <summary>
        /// Accepts ',' or '.' as decimal mark by rewriting both to the current culture's separator,
        /// so "3.75" parses as 3.75 under a comma culture too. Group separators are swapped as
        /// well: "1,234.5" becomes "1.234.5" under a dot culture and fails. Null or unparsable
        /// input gives 0.
        /// </summary>
        public decimal TryDecimalParse(object input)
        {
            if (input == null)
                return 0;
            var inputStr = input.ToString().Trim();
            // Convert.ToChar needs a one-character separator string and throws otherwise.
            var separator = System.Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            if (separator.Equals(','))
            {
                // Change the .Value to , value
                inputStr = inputStr.Replace('.', ',');
            }
            if (separator.Equals('.'))
            {
                // Change the ,Value to . value
                inputStr = inputStr.Replace(',', '.');
            }
            decimal output = 0;
            decimal.TryParse(inputStr, out output);
            return output;
        }

        public int TryIntParse(object input)
        {
            if (input == null)
                return 0;
            var inputStr = input.ToString().Trim();
            // Null, non-integer text like "3.5" and overflowing values all give 0.
            int output = 0;
            int.TryParse(inputStr, out output);
            return output;
        }

        public Int16 TryShortParse(object input)
        {
            if (input == null)
                return 0;
            var inputStr = input.ToString().Trim();
            // Values outside -32768..32767 give 0.
            Int16 output = 0;
            Int16.TryParse(inputStr, out output);
            return output;
        }


        /// <summary>
        /// Same separator handling as TryDecimalParse; null or unparsable input gives 0.
        /// </summary>
        public Double TryDoubleParse(object input)
        {
            if (input == null)
                return 0;
            var inputStr = input.ToString().Trim();
            var separator = System.Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            if (separator.Equals(','))
            {
                // Change the .Value to , value
                inputStr = inputStr.Replace('.', ',');
            }
            if (separator.Equals('.'))
            {
                // Change the ,Value to . value
                inputStr = inputStr.Replace(',', '.');
            }
            double output = 0;
            double.TryParse(inputStr, out output);
            return output;
        }

        public Double TryFloatParse(object input)
        {
            if (input == null)
                return 0;
            var inputStr = input.ToString().Trim();
            var separator = System.Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            if (separator.Equals(','))
            {
                // Change the .Value to , value
                inputStr = inputStr.Replace('.', ',');
            }
            if (separator.Equals('.'))
            {
                // Change the ,Value to . value
                inputStr = inputStr.Replace(',', '.');
            }
            // Parsed at float precision and widened on return, so "0.1" comes back as about
            // 0.100000001490116.
            float output = 0;
            float.TryParse(inputStr, out output);
            return output;
        }

        public long TryLongParse(object input)
        {
            if (input == null)
                return 0;
            var inputStr = input.ToString().Trim();
            // Null, unparsable or overflowing input gives 0.
            Int64 output = 0;
            long.TryParse(inputStr.Trim(), out output);
            return output;
        }

        #endregion
    }
}
