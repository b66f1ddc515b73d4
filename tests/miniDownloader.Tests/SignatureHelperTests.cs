/*
 * Pins down SignatureHelper's signature as the MD5 of the parameters in key order, joined as
 * key=value pairs with the secret appended. The Ex variant, which takes object values, must sign
 * the same way as the string form.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// RememberUserTests points ApplicationData at a folder of its own for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace miniDownloader.Tests
{
    public class SignatureHelperTests
    {
        [Fact]
        public void SignIsMd5OfSortedPairsAndSecret()
        {
            var parameters = new Dictionary<string, string> { { "time", "100" }, { "name", "a b" }, { "gid", "g" } };

            string sign = SignatureHelper.GenerateSign(parameters, "secret");

            // Keys are sorted to gid, name, time, and the expected space is encoded as '+', unlike
            // the %20 that HttpPostTools sends; the hash is compared as lowercase hex without
            // dashes.
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("gid=g&name=a+b&time=100secret"));
            Assert.Equal(BitConverter.ToString(hash).Replace("-", "").ToLower(), sign);
        }

        [Fact]
        public void SignExWithLongTimeSignsLikeItsStringForm()
        {
            var objects = new Dictionary<string, object> { { "gid", "g" }, { "time", 1700000000L } };
            var strings = new Dictionary<string, string> { { "gid", "g" }, { "time", "1700000000" } };

            // The long 1700000000 must sign exactly like the string "1700000000".
            Assert.Equal(SignatureHelper.GenerateSign(strings, "secret"), SignatureHelper.GenerateSignEx(objects, "secret"));
        }
    }
}
