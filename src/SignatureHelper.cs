/*
 * Builds the request signature. Parameters are sorted by key with ordinal comparison and joined as
 * key=value pairs with &. Values are percent-encoded with spaces written as +, the secret is
 * appended with no separator, and the result is hashed to lowercase hex MD5. GenerateSign takes
 * string values and GenerateSignEx takes object values through ToString; both give the same text
 * for the same values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;


namespace miniDownloader
{
    public class SignatureHelper
    {

        public static string GenerateSignEx(Dictionary<string, object> parameters, string secretKey)
        {
            // 按字典顺序排序参数
            var sortedParameters = parameters.OrderBy(p => p.Key, StringComparer.Ordinal)
                                              .ToDictionary(p => p.Key, p => p.Value);

            // 拼接参数字符串
            string rawData = string.Join("&", sortedParameters.Select(p => $"{p.Key}={UrlEncodeRfc1738Ex(p.Value)}"));

            rawData += secretKey;
            // 计算签名
            return CalculateMd5(rawData);
        }
        public static string GenerateSign(Dictionary<string, string> parameters, string secretKey)
        {
            // 按字典顺序排序参数
            var sortedParameters = parameters.OrderBy(p => p.Key, StringComparer.Ordinal)
                                              .ToDictionary(p => p.Key, p => p.Value);

            // 拼接参数字符串
            string rawData = string.Join("&", sortedParameters.Select(p => $"{p.Key}={UrlEncodeRfc1738(p.Value)}"));

            rawData += secretKey;
            // 计算签名
            return CalculateMd5(rawData);
        }

        private static string UrlEncodeRfc1738Ex(object value)
        {
            // EscapeDataString writes a space as %20, so "a b" becomes "a+b", while a literal +
            // becomes %2B.
            return Uri.EscapeDataString(value.ToString()).Replace("%20", "+");
        }

        private static string UrlEncodeRfc1738(string value)
        {
            return Uri.EscapeDataString(value).Replace("%20", "+");
        }

        private static string CalculateMd5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                // The 16 hash bytes become 32 lowercase hex characters once the dashes are
                // removed.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
    }

}
