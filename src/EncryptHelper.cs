/*
 * Hashes a string with MD5 over its UTF-8 bytes and returns the 16-byte digest as 32 uppercase
 * hexadecimal characters, two per byte from the X2 format; byte 0x0A becomes 0A.
 */
using System.Security.Cryptography;
using System.Text;


namespace FenteLio
{
    public class EncryptHelper
    {
        /// <summary>
        /// Calculate MD5 hash from a text
        /// </summary>
        public string CalculateMD5Hash(string input)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
