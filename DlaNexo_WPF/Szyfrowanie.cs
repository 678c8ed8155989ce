/*
 * Encrypts and decrypts text with AES. Both methods derive the same 32-byte key by PBKDF2 from a
 * constant password and salt, so text from Szyfrujv2 can be decrypted by Deszyfrujv2 in a later
 * run. The result is Base64 of the 16-byte IV followed by the ciphertext.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DlaNexo_WPF
{
    /// <summary>
    /// Szyfrowanie zapisywanych danych połączenia i użytkownika: AES-256 z kluczem wyprowadzonym z
    /// hasła biblioteki, losowy wektor IV na początku wyniku, całość w Base64.
    /// </summary>
    public class Szyfrowanie
    {
        private const string Haslo = "DlaNexo_WPF.Szyfrowanie.v2";
        private static readonly byte[] Sol = Encoding.UTF8.GetBytes("DlaNexo_WPF.Sol");

        public static string Szyfrujv2(string tekst)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Klucz();
                // A fresh IV on each call makes equal texts encrypt differently. It is put in
                // front of the ciphertext so that decryption can read it back.
                aes.GenerateIV();
                using (var szyfrator = aes.CreateEncryptor())
                {
                    var dane = Encoding.UTF8.GetBytes(tekst);
                    return Convert.ToBase64String(aes.IV.Concat(szyfrator.TransformFinalBlock(dane, 0, dane.Length)).ToArray());
                }
            }
        }

        public static string Deszyfrujv2(string szyfr)
        {
            var dane = Convert.FromBase64String(szyfr);
            using (var aes = Aes.Create())
            {
                aes.Key = Klucz();
                // The first 16 bytes are the IV and the rest is the ciphertext. Input that is not
                // Base64 or is shorter than 16 bytes throws.
                aes.IV = dane.Take(16).ToArray();
                using (var deszyfrator = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(deszyfrator.TransformFinalBlock(dane, 16, dane.Length - 16));
                }
            }
        }

        private static byte[] Klucz()
        {
            // The 10000 iterations run again on every encrypt and decrypt call, because the key is
            // not cached.
            using (var kdf = new Rfc2898DeriveBytes(Haslo, Sol, 10000))
            {
                return kdf.GetBytes(32);
            }
        }
    }
}
