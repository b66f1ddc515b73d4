/*
 * Wraps two blocking calls: reading one value from an INI-format file through the Win32 profile
 * API, and sending one HTTP request whose response body comes back as a string. Both methods are
 * static and keep no state. Failure shows up as a return value rather than an exception: Read
 * yields the supplied default and Http yields null.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
namespace miniDownloader
{
    class IniReader
    {
        /// <summary>
        /// Without a CharSet, DllImport marshals strings as ANSI and binds the ANSI variant of the
        /// function, which copies lpDefault into the buffer when the file, section or key is not
        /// found.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string lpAppName, // 指定要查询的配置节名  
                                                           string lpKeyName, // 指定要查询的配置项名  
                                                           string lpDefault, // 指定默认值，如果未找到指定的配置项，则返回该默认值  
                                                           StringBuilder lpReturnedString, // 用于接收返回的字符串  
                                                           int nSize, // 指定返回的字符串的最大长度  
                                                           string lpFileName); // 指定要读取的配置文件的路径和名称

        /// <summary>
        /// The 1024-slot buffer holds at most 1023 characters plus the terminating null, so longer
        /// values come back cut. The count the API returns is ignored, so a stored empty value and
        /// a missing key with an empty default look the same.
        /// </summary>
        public static string Read(string section, string key, string def, string filePath)
        {
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString(section, key, def, temp, 1024, filePath);
            return temp.ToString();
        }
    }

    class HttpUtils
    {
        /// <summary>
        /// Http请求
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="method">请求方式，默认Get</param>
        /// <param name="contenttype">请求类型</param>
        /// <param name="header">Header</param>
        /// <param name="data">请求数据，只有请求方式为Post、Put类型的方式有效</param>
        /// <returns></returns>
        public static string Http(string url, string method = "GET", string contenttype = "application/json;charset=utf-8", Hashtable header = null, string data = null)
        {
            // Every exception below ends in a null return. That includes a bad URL, a rejected
            // header, a failed send, a non-success status (GetResponse throws WebException) and a
            // read error, so null is the caller's only failure signal.
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url); // 声明一个HttpWebRequest请求  

                #region 添加Post参数  

                // A null or empty method or content type falls back to the same defaults as the
                // parameters, so passing null never clears them.
                request.Method = string.IsNullOrEmpty(method)? "GET" : method;
                request.ContentType = string.IsNullOrEmpty(contenttype) ? "application/json;charset=utf-8" : contenttype;
                if (header != null)
                {
                    foreach (var key in header.Keys)
                    {
                        // Header values go through ToString. A null value, or a header name
                        // HttpWebRequest reserves for its own properties such as Content-Type,
                        // throws here and the method returns null.
                        request.Headers.Add(key.ToString(), header[key].ToString());
                    }
                }

                // A body is written only when data is non-empty. HttpWebRequest refuses a request
                // stream for GET, so data sent with GET also ends in null.
                if (!string.IsNullOrEmpty(data))
                {
                    var dataarr = Encoding.UTF8.GetBytes(data);
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(dataarr, 0, dataarr.Length);
                    }
                }
                #endregion  

                // Disposed even when reading fails, so the connection goes back to the pool.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Stream streamResponse = response.GetResponseStream();
                    // The body is decoded as UTF-8 whatever charset the response declares.
                    var streamReader = new StreamReader(streamResponse, Encoding.GetEncoding("utf-8"));
                    var result = streamReader.ReadToEnd();
                    streamReader.Close();
                    streamResponse.Close();
                    return result;
                }
            }
            catch(Exception)
            {
                return null;
            }
        }
    }

}
