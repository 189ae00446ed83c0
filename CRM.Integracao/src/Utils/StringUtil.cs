/*
 * String helpers: SHA-1 hashing of text or bytes, and decoding base64 into UTF-8 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CRM.Integracao.Utils
{
    public static class StringUtil
    {
        public static string Sha1Hash(this string str)
        {
            var result = Sha1Hash(Encoding.UTF8.GetBytes(str));
            // BitConverter writes uppercase pairs such as "AB-CD", so removing the dashes leaves
            // 40 uppercase hex digits.
            return BitConverter.ToString(result).Replace("-", "");
        }
        public static byte[] Sha1Hash(this byte[] data)
        {
            using (var sha = new SHA1Managed())
            {
                return sha.ComputeHash(data);
            }
        }


        public static string Base64StringDecode(string encodedString)
        {
            // Input that is not valid base64 throws FormatException here.
            var decodedBytes = Convert.FromBase64String(encodedString);
            return Encoding.UTF8.GetString(decodedBytes);
        }
    }
}
