// Stand-in for the payment gateway's signing library, which no package registry serves here.
// Written from the library's calls: HMAC-SHA256 under the merchant key, in base64.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Paytm
{
    public static class Checksum
    {
        /// <summary>
        /// Signs a request body exactly as it is sent.
        /// </summary>
        public static string generateSignature(string body, string key)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(body)));
        }

        /// <summary>
        /// Signs a parameter map: its values joined by "|" in ordinal order of their keys.
        /// </summary>
        public static string generateSignature(Dictionary<string, string> map, string key)
        {
            return generateSignature(string.Join("|", map.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value)), key);
        }
    }
}
