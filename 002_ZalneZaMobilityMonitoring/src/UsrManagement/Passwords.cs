/*
 * Turns a SecureString password into a Base64 AES ciphertext for storage, and turns it back into a
 * SecureString. Both directions derive the same key and IV from a constant password and salt, so
 * any ciphertext this class produced can be decrypted by it. ToSecureString and ToInsecureString
 * convert between plain strings and SecureString, and the two crypto methods use them.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Security;
using System.Runtime.InteropServices;

namespace ZalneZa.MobilityMonitoring.UsrManagement
{
    public class Passwords
    {
        // Explanation: http://stackoverflow.com/questions/32214/how-do-i-encrypt-and-decrypt-a-passwords-in-net
        // This key may be changed.
        private const string STRING_ENCRYPTION_PASSWORD = "<ENCRYPTION_PASSWORD>";

        // Salt for deriving the key and the initialization vector
        private static byte[] entropy = Encoding.Unicode.GetBytes("<ENCRYPTION_SALT>");

        /// <summary>
        /// Encrypts a clear text password so that it is not stored in clear text inside the database.
        /// </summary>
        /// <param name="clearText">The clear text password</param>
        /// <returns>Returns the encrypted password</returns>
        public static string EncryptString(SecureString clearText)
        {
            // The password is encoded as UTF-16, two bytes per character, and DecryptString
            // decodes with the same encoding.
            byte[] clearBytes = Encoding.Unicode.GetBytes(Passwords.ToInsecureString(clearText));
            // PBKDF2 with a fixed password and salt gives the same byte sequence on every call.
            using (Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(STRING_ENCRYPTION_PASSWORD, entropy))
            {
                using (Aes encryptor = Aes.Create())                {
                    using(MemoryStream ms = new MemoryStream())
                    {
                        // The key is taken first (32 bytes, so AES-256) and the IV second (16
                        // bytes). DecryptString must take them in this same order, because each
                        // GetBytes call continues the same derived stream.
                        encryptor.Key = pdb.GetBytes(32);
                        encryptor.IV = pdb.GetBytes(16);
                        encryptor.Padding = PaddingMode.PKCS7;
                        using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(clearBytes, 0, clearBytes.Length);
                            cs.Flush();
                            // FlushFinalBlock writes the last PKCS7-padded block. A 5-character
                            // password is 10 bytes, padded to 16, which gives 24 Base64
                            // characters.
                            cs.FlushFinalBlock();
                        }
                        // MemoryStream.ToArray still returns the bytes after the CryptoStream has
                        // closed the stream.
                        return Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts an encrypted password so that it may be used with browser operation.
        /// </summary>
        /// <param name="cipherText">The encrypted password.</param>
        /// <returns>A decrypted, human readable password.</returns>
        public static SecureString DecryptString(string cipherText)
        {
            // Invalid Base64, a wrong padding or any other failure is caught, and the method then
            // returns an empty SecureString instead of throwing.
            try
            {
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                using (Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(STRING_ENCRYPTION_PASSWORD, entropy))
                {
                    using (Aes encryptor = Aes.Create())                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            encryptor.Key = pdb.GetBytes(32);
                            encryptor.IV = pdb.GetBytes(16);
                            encryptor.Padding = PaddingMode.PKCS7;
                            using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                            {
                                cs.Write(cipherBytes, 0, cipherBytes.Length);
                                cs.Flush();
                                cs.FlushFinalBlock();
                            }
                            return Passwords.ToSecureString(Encoding.Unicode.GetString(ms.ToArray()));
                        }
                    }
                }
            }
            catch
            {
                return new SecureString();
            }
        }

        public static SecureString ToSecureString(string input)
        {
            SecureString secure = new SecureString();
            foreach (char c in input)
            {
                secure.AppendChar(c);
            }
            // Made read-only so callers cannot append to or change the returned password.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(SecureString input)
        {
            string returnValue = string.Empty;
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                // The unmanaged BSTR copy is zeroed and freed even if the conversion throws. The
                // returned managed string still holds the plain text.
                Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;
        }
    }

}
