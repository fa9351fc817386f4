/*
 * Hashes a password by wrapping it in the fixed salt on both sides, taking the MD5 hash of its
 * bytes in the platform's default encoding, and returning the 16-byte digest as 32 uppercase hex
 * characters.
 */
using System.Text;

using System.Security.Cryptography;

namespace BraroTor
{
    public class Password
    {
        private static string m_salt = "SALT_PLACEHOLDER";
        public Password()
        {
        }

        public static string Hash(string plain)
        {
            MD5 md5 = MD5.Create();
            var hashedData = md5.ComputeHash(Encoding.Default.GetBytes(m_salt + plain + m_salt));

            var output = string.Empty;

            foreach (byte b in hashedData)
            {
                output += b.ToString("X2");
            }
            return output;
        }
    }
}
