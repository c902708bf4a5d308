// Stand-in for CryptSharp's Crypter (not served here): only the members the older WPF tool calls.
// The bcrypt work is done by the served BCrypt.Net-Next package.
using System;
using System.Security.Cryptography;
using System.Text;

namespace CryptSharp
{
    public static class Crypter
    {
        public static BlowfishCrypter Blowfish { get; } = new BlowfishCrypter();

        /// <summary>Compares two crypted strings in constant time for equal lengths.</summary>
        public static bool SafeEquals(string? a, string? b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(a), Encoding.UTF8.GetBytes(b));
        }
    }

    public sealed class BlowfishCrypter
    {
        /// <summary>
        /// Hashes the key with the salt (and cost) of <paramref name="salt"/>, which may be a salt
        /// or a whole bcrypt hash. A malformed salt throws, as bcrypt does.
        /// </summary>
        public string Crypt(byte[] key, string salt)
        {
            return BCrypt.Net.BCrypt.HashPassword(Encoding.UTF8.GetString(key), salt);
        }

        /// <summary>A new random bcrypt salt with 2^<paramref name="cost"/> rounds.</summary>
        public string GenerateSalt(int cost)
        {
            return BCrypt.Net.BCrypt.GenerateSalt(cost);
        }
    }
}
