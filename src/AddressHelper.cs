using System;

namespace FenteLio
{
    public class AddressHelper
    {
        /// <summary>
        /// Décomposition en trois parties d'une ligne adresse
        /// Rue | Numéro | Compléments
        /// </summary>
        public string[] SplitAddressText(string addressTextLine)
        {
            // Always three slots, filled as street, number, supplement; parts not found stay empty
            // rather than null.
            string[] splitLine = new string[3];
            splitLine[0] = string.Empty;
            splitLine[1] = string.Empty;
            splitLine[2] = string.Empty;

            string street = string.Empty;
            string number = string.Empty;
            string supplement = string.Empty;

            // A line with no digit at all is taken whole as the street. A null line throws here.
            if (addressTextLine.IndexOfAny(@"0123456789".ToCharArray()) == -1)
            { //aucun chiffre trouvé
                street = addressTextLine;
            }
            else if (addressTextLine.Length > 0)
            {
                string buf = addressTextLine; //buffer de travail
                int i = 0; //index du caractère trouvé
                int length = 0; //longueur de toutes les valeurs numériques non traitées
                int length_processed = 0; //longueur de toutes les valeurs numériques traitées
                string num_array = string.Empty; //dernier tableau de valeurs numériques
                // A line that opens with digits ("12 Rue X") takes the leading digits as the
                // number and the rest as the street; the supplement stays empty in that case.
                if (Char.IsNumber(addressTextLine[0]))
                {
                    //on traite le cas particulier où la première valeur est numérique
                    length = 0;
                    num_array = string.Empty;
                    foreach (char chr in addressTextLine.ToCharArray())
                    {
                        if (!Char.IsNumber(chr))
                            break; //fin des nombres
                        num_array += chr;
                        length++;
                    }
                    street = addressTextLine.Substring(length).Trim();
                    number = num_array.Trim();
                }
                else
                {
                    // Each pass cuts buf just past one digit run, so after the loop num_array and
                    // length describe the last digit run in the line.
                    while ((i = buf.IndexOfAny(@"0123456789".ToCharArray())) != -1)
                    {
                        string str = buf.Substring(i);
                        length = 0;
                        num_array = string.Empty;
                        foreach (char chr in str.ToCharArray())
                        {
                            if (!Char.IsNumber(chr))
                                break; //fin des nombres
                            num_array += chr;
                            length++;
                        }
                        // length_processed is the offset just past the last digit run handled. For
                        // "Rue 5 bis 12a" it ends at 12, and length is 2.
                        length_processed += (i + length);
                        buf = buf.Substring(i + length);
                    }
                    // Everything before the last digit run is the street, so for "Rue 5 bis 12a"
                    // the street is "Rue 5 bis", the number is "12" and the supplement is "a".
                    street = addressTextLine.Substring(0, (length_processed - length)).Trim();
                    number = num_array.Trim();
                    supplement = addressTextLine.Substring(length_processed - length).Substring(num_array.Length).Trim();
                }
            }
            splitLine[0] = street;
            splitLine[1] = number;
            splitLine[2] = supplement;

            return splitLine;
        }

        public string ClearEscapeCharacters(string source)
        {
            // The ampersand is replaced first; doing it later would turn the "&" of "&lt;" and
            // "&gt;" into "&amp;".
            return source.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
