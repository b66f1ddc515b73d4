using System.Collections.Generic;

namespace miniDownloader
{
    /// <summary>
    /// Responses of the platform's API as LoginTools parses them: errno 0 is success, and msg is
    /// shown to the user otherwise.
    /// </summary>
    public class LoginData
    {
        public int errno { get; set; }
        public string msg { get; set; }
        public LoginResult result { get; set; }
    }

    /// <summary>
    /// The account that signed in; RealNameCheck signs and sends both.
    /// </summary>
    public class LoginResult
    {
        public string uid { get; set; }
        public string token { get; set; }
    }

    public class BindData
    {
        public int errno { get; set; }
        public string msg { get; set; }
    }

    public class NoticeData
    {
        public List<NoticeItem> result { get; set; }
    }

    public class NoticeItem
    {
        public string title { get; set; }
    }

    public class FocusData
    {
        public List<FocusItem> result { get; set; }
    }

    /// <summary>
    /// One banner: the address of its image.
    /// </summary>
    public class FocusItem
    {
        public string image { get; set; }
    }
}
