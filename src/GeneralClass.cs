using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace GeneralClass
{
    /// <summary>
    /// Converts values read from the database, where a missing value is null or DBNull.
    /// </summary>
    public static class BrironexConvert
    {
        public static string ToString(object Value)
        {
            if (Value == null || Value == DBNull.Value)
            {
                return "";
            }
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }

        public static long ToInt64(object Value)
        {
            if (Value == null || Value == DBNull.Value)
            {
                return 0;
            }
            return Convert.ToInt64(Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Decrypts settings stored as base64 text of AES-256-CBC (PKCS7 padding) under the key and
    /// IV below. The README shows the openssl command that makes such a value.
    /// </summary>
    public static class AESEncryption
    {
        private static readonly byte[] Key = Convert.FromHexString("1d26180efcc89fa9459fc01494d9ad9c8a7098e1f04785b8e2619dbc67f8a865");
        private static readonly byte[] IV = Convert.FromHexString("b4aed83df7867938eef4a6b74d3121e5");

        public static string Decrypt(string CipherText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                byte[] plain = aes.DecryptCbc(Convert.FromBase64String(CipherText), IV);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
