/*
 * Wraps Convert's Base64 routines, adding string overloads that pass through UTF-8 bytes.
 */
using System;
using System.Text;

namespace BRAMENEX.Common
{
    public static class Base64
    {
        public static string Base64Encode(byte[] bytes) => Convert.ToBase64String(bytes);

        public static string Base64Encode(string plainText) => Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));

        /// <summary>
        /// The decoded bytes are read as UTF-8, matching how the string overload of Base64Encode
        /// encodes text.
        /// </summary>
        public static string Base64Decode(string base64EncodedData) => Encoding.UTF8.GetString(Base64DecodeBytes(base64EncodedData));

        public static byte[] Base64DecodeBytes(string base64EncodedData) => Convert.FromBase64String(base64EncodedData);
    }
}
