/*
 * Each request method takes a Unix-seconds time, builds a parameter dictionary with a fixed game
 * id, signs it with SignatureHelper, logs a filtered copy and hands it to HttpPostTools together
 * with a pair of callbacks from this class. String-valued dictionaries go through GenerateSign and
 * then PostRequestWithCallback or GetWithParameters. Object-valued dictionaries go through
 * GenerateSignEx and PostRequestWithCallbackEx. The success callbacks parse the body into
 * LoginData, BindData, NoticeData or FocusData and drive the MainWindow that InitWind stored. Most
 * errors close the window's mask and show a tip, but some reach only the console.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;


namespace miniDownloader
{
    /// <summary>
    /// Singleton that builds signed requests to the platform and routes each response to the main
    /// window. Every request carries gid, time and sign. The *Success callbacks handle the response
    /// body and the *Failed callbacks handle the exception.
    /// </summary>
    public class LoginTools
    {
        /// <summary>
        /// Set only by InitWind. Every callback that updates the window uses it without a null
        /// check.
        /// </summary>
        private MainWindow m_wind;
        private static LoginTools instance;
        /// <summary>
        /// Sent as adver_str in the register, login, code-login and client-activation requests. It
        /// stays empty until InitWind sets it.
        /// </summary>
        private string _ad = string.Empty;

        private LoginTools() { }

        /// <summary>
        /// Lazy singleton. Because the constructor is private, this property is the only way to get
        /// an instance.
        /// </summary>
        public static LoginTools Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LoginTools();
                }
                return instance;
            }
        }

        /// <summary>
        /// Must run before any request whose callback touches the window, since those callbacks
        /// dereference m_wind.
        /// </summary>
        public void InitWind(MainWindow wind,string ad)
        {
            this.m_wind = wind;
            this._ad = ad;
        }
        #region MessageTips
        /// <summary>
        /// Opens a centred grey popup at once and closes it after three seconds. A DispatcherTimer
        /// ticks on the dispatcher of the thread that created it, so call this from the UI thread.
        /// Stopping the timer in its first tick makes the close happen only once.
        /// </summary>
        public void ShowPopupMessage(string message)
        {
            var popup = new Popup
            {
                Child = new TextBlock
                {
                    Text = message,
                    Background = Brushes.LightGray,
                    Padding = new Thickness(10)
                },
                Placement = PlacementMode.Center,
                IsOpen = true
            };

            var timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(3)
            };
            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                popup.IsOpen = false;
            };
            timer.Start();

        }
        #endregion

        #region UserRegister
        public void UserRegister(string user, string pword, string player, string idCard)
        {
            // Whole seconds since the Unix epoch in UTC. The cast drops the fraction, so 90.7
            // seconds becomes 90.
            TimeSpan t = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0);
            long timestamp = (long)t.TotalSeconds;
            // Values here are strings, so GenerateSign is used. The dictionary is signed before
            // sign is added, so the signature never covers itself.
            var parameters = new Dictionary<string, string>
                {
                    {"account", user},
                    {"password", pword },
                    {"realcard",idCard },
                    { "realname",player},
                    {"adver_str", _ad},
                    {"gid", "YOUR_GAME_ID" },
                    { "time", timestamp.ToString() }
                };
            // 生成签名
            var sign = SignatureHelper.GenerateSign(parameters, "YOUR_SIGN_SECRET");
            // Dictionary.Add would throw on a duplicate key, but none of the keys above is sign.
            parameters.Add("sign", sign);
            // The logged line names user, sign and adver_str but leaves out the password and the
            // identity fields.
            String messagelog = $"user + {user} + sign_str + {sign} + adver_str + {_ad}";
            LogTool.GetInstance().Info($"UserRegister params = {messagelog}");
            HttpPostTools.Instance.PostRequestWithCallback("https://www.game-platform.example/api/microend/register", parameters, RegisterSuccess, RegisterFailed);
        }
        /// <summary>
        /// An errno of 0 passes true to LoginSuccess, where the login callbacks pass false. Any
        /// other errno closes the mask and shows the server's msg.
        /// </summary>
        public void RegisterSuccess(string message)
        {
            if (string.IsNullOrEmpty(message)) {
                LogTool.GetInstance().Info($"RegisterSuccess message null");
                m_wind.CloseMask(false);
                m_wind.ShowMessageTips("登录消息错误 重新登录");
                return;
            }
            // JsonException covers a body that is not JSON as well as one of the wrong shape.
            // Exceptions from the window reach whoever invoked this callback.
            try
            {
                LoginData loginData = JsonConvert.DeserializeObject<LoginData>(message);
                string messagelog = $"RegisterSuccess errno = {loginData?.errno} msg = {loginData?.msg}";
                LogTool.GetInstance().Info(messagelog);

                if (loginData.errno != 0)
                {
                    this.m_wind.CloseMask(false);
                    this.m_wind.ShowMessageTips(loginData.msg);
                    return;
                }
                this.m_wind.LoginSuccess(loginData, true);
            }
            catch (JsonException e)
            {
                this.m_wind.CloseMask(false);
                string messagelog = $"RegisterSuccess Exception = {e.ToString()}";
                LogTool.GetInstance().Info(messagelog);
                this.m_wind.ShowMessageTips("登录消息错误 重新登录");
                return;
            }
        }

        /// <summary>
        /// Shows only a popup and does not call CloseMask.
        /// </summary>
        public void RegisterFailed(Exception exception)
        {
            ShowPopupMessage("Register 错误: " + exception.Message);
        }
        #endregion

        #region UserLogin

        /// <summary>
        /// Follows the same flow as UserRegister but with object values. time stays a long, and
        /// GenerateSignEx turns it into the same digits through ToString, so the signed text
        /// matches the string-based form.
        /// </summary>
        public void UserLogin(string user,string pword)
        {
            TimeSpan t = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0);
            long timestamp = (long)t.TotalSeconds;
            // Entry order does not affect the signature, because SignatureHelper sorts the keys
            // before joining them.
            var parameters = new Dictionary<string, object>
            {
                {"account", user },
                { "password", pword },
                { "adver_str", _ad},
                {"gid", "YOUR_GAME_ID" },
                {"time", timestamp }
            };
            // 生成签名
            var sign = SignatureHelper.GenerateSignEx(parameters, "YOUR_SIGN_SECRET");
            parameters.Add("sign", sign );
            String messagelog = $"user + {user} + sign_str + {sign} + adver_str + {_ad}";
            LogTool.GetInstance().Info($"UserLogin params = {messagelog}");
            HttpPostTools.Instance.PostRequestWithCallbackEx("https://www.game-platform.example/api/microend/login", parameters, LoginSuccess, LoginFailed);
        }

        /// <summary>
        /// Handles the response the same way as RegisterSuccess, except that LoginSuccess receives
        /// false.
        /// </summary>
        public void LoginSuccess(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                m_wind.CloseMask(false);
                LogTool.GetInstance().Info($"LoginSuccess message null");
                m_wind.ShowMessageTips("登录消息错误 重新登录");
                return;
            }
            try
            {
                LoginData loginData = JsonConvert.DeserializeObject<LoginData>(message);
                string messagelog = $"LoginSuccess errno = {loginData?.errno} msg = {loginData?.msg}";
                LogTool.GetInstance().Info(messagelog);

                if (loginData.errno != 0)
                {
                    this.m_wind.CloseMask(false);
                    this.m_wind.ShowMessageTips(loginData.msg);
                    return;
                }
                this.m_wind.LoginSuccess(loginData, false);
            }
            catch (JsonException e)
            {
                this.m_wind.CloseMask(false);
                string messagelog = $"LoginSuccess Exception = {e.ToString()}";
                LogTool.GetInstance().Info(messagelog);
                this.m_wind.ShowMessageTips("登录消息错误 重新登录");
                return;
            }
        }
        public void LoginFailed(Exception exception)
        {
            ShowPopupMessage("Login 错误: " + exception.Message);
        }
        #endregion

        #region PhoneNumberCode
        /// <summary>
        /// Asks the platform to send a code to the given mobile number.
        /// </summary>
        public void PhoneNumberCode(string num)
        {
            TimeSpan t = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0);
            long timestamp = (long)t.TotalSeconds;
            var parameters = new Dictionary<string, string>
            {
                {"mobile", num},
                {"gid", "YOUR_GAME_ID" },
                { "time", timestamp.ToString() }
            };
            // 生成签名
            var sign = SignatureHelper.GenerateSign(parameters, "YOUR_SIGN_SECRET");
            parameters.Add("sign", sign);
            // Serializes the whole dictionary for the log, mobile number and sign included.
            String messagelog = Newtonsoft.Json.JsonConvert.SerializeObject(parameters);
            LogTool.GetInstance().Info($"PhoneNumberCode params = {messagelog}");
            HttpPostTools.Instance.PostRequestWithCallback("https://www.game-platform.example/api/microend/sendMobileCode", parameters, CodeSuccess, CodeFailed);
        }
        public void CodeSuccess(string message)
        {
            string messagelog = $"CodeSuccess message = {message}";
            LogTool.GetInstance().Info(messagelog);
            // The window is told only of errno 0. A body that does not parse goes to CodeFailed.
            BindData data = string.IsNullOrEmpty(message) ? null : JsonConvert.DeserializeObject<BindData>(message);
            if (data == null || data.errno != 0)
            {
                this.m_wind.ShowMessageTips(data?.msg ?? "验证码发送失败");
                return;
            }
            this.m_wind.PhoneNumberCodeSuccess();
            Console.WriteLine("Code 成功: " + message);
        }

        /// <summary>
        /// Writes only to the console. The window gets no message when sending the code fails.
        /// </summary>
        public void CodeFailed(Exception exception)
        {
            Console.WriteLine("Code 错误: " + exception.Message);
        }
        #endregion

        #region CodeLogin
        /// <summary>
        /// code is an int, so leading zeros are gone before signing and sending: a typed 0123 is
        /// signed and sent as 123.
        /// </summary>
        public void CodeLogin(string num, int code)
        {
            TimeSpan t = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0);
            long timestamp = (long)t.TotalSeconds;
            var parameters = new Dictionary<string, object>
            {
                {"gid", "YOUR_GAME_ID" },
                { "mobile", num },
                { "code", code },
                { "adver_str", _ad},
                { "time", timestamp }
            };
            // 生成签名
            var sign = SignatureHelper.GenerateSignEx(parameters, "YOUR_SIGN_SECRET");
            parameters.Add("sign", sign);
            // The logged copy leaves out code, so the one-time code is not written to the log.
            String messagelog = Newtonsoft.Json.JsonConvert.SerializeObject(parameters.Where(p => p.Key != "code").ToDictionary(p => p.Key, p => p.Value));
            LogTool.GetInstance().Info($"CodeLogin params = {messagelog}");
            HttpPostTools.Instance.PostRequestWithCallbackEx("https://www.game-platform.example/api/microend/mobileLogin", parameters, LoginCodeSuccess, LoginCodeFailed);
        }
        /// <summary>
        /// Handles the response the same way as LoginSuccess. A code login also passes false.
        /// </summary>
        public void LoginCodeSuccess(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                m_wind.CloseMask(false);
                LogTool.GetInstance().Info($"LoginCodeSuccess message null ");
                m_wind.ShowMessageTips("登录消息错误 重新登录");
                return;
            }
            try
            {
                LoginData loginData = JsonConvert.DeserializeObject<LoginData>(message);
                string messagelog = $"LoginCodeSuccess errno = {loginData?.errno} msg = {loginData?.msg}";
                LogTool.GetInstance().Info(messagelog);

                if (loginData.errno != 0)
                {
                    this.m_wind.CloseMask(false);
                    this.m_wind.ShowMessageTips(loginData.msg);
                    return;
                }
                this.m_wind.LoginSuccess(loginData, false);
            }
            catch (JsonException e)
            {
                this.m_wind.CloseMask(false);
                string messagelog = $"LoginCodeSuccess Exception = {e.ToString()}";
                LogTool.GetInstance().Info(messagelog);
                this.m_wind.ShowMessageTips("登录消息错误 重新登录");
                return;
            }
        }

        public void LoginCodeFailed(Exception exception)
        {
            ShowPopupMessage("Login Code 错误: " + exception.Message);
        }
        #endregion

        #region RealNameCheck
        /// <summary>
        /// Needs the uid and token from an earlier login. Without info or info.result it returns
        /// before sending, so no callback runs and the window stays as it was.
        /// </summary>
        public void RealNameCheck(string realName,string idCard, LoginData info)
        {
            if(info == null  || info.result == null)
            {
                return;
            }
            TimeSpan t = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0);
            long timestamp = (long)t.TotalSeconds;
            var parameters = new Dictionary<string, object>
            {
                {"uid",info.result.uid },
                {"token",info.result.token },
                {"gid", "YOUR_GAME_ID" },
                {"realname", realName },
                {"realcard",idCard },
                { "time", timestamp }
            };
            // 生成签名
            var sign = SignatureHelper.GenerateSignEx(parameters, "YOUR_SIGN_SECRET");
            parameters.Add("sign", sign);
            // The logged copy leaves out token and realcard.
            String messagelog = Newtonsoft.Json.JsonConvert.SerializeObject(parameters.Where(p => p.Key != "token" && p.Key != "realcard").ToDictionary(p => p.Key, p => p.Value));
            LogTool.GetInstance().Info($"RealNameCheck params = {messagelog}");
            HttpPostTools.Instance.PostRequestWithCallbackEx("https://www.game-platform.example/api/microend/bindIdCard", parameters, RealNameSuccess, RealNameFailed);
        }

        /// <summary>
        /// Only errno 0 moves the window on, through LoginSuccessRealName. Every other outcome
        /// closes the mask and shows a tip.
        /// </summary>
        public void RealNameSuccess(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                m_wind.CloseMask(false);
                LogTool.GetInstance().Info($"RealNameSuccess message null ");
                m_wind.ShowMessageTips("信息有误");
                return;
            }
            string messagelog = $"RealNameSuccess message = {message}";
            LogTool.GetInstance().Info(messagelog);

            BindData data = null;
            try
            {
                data = JsonConvert.DeserializeObject<BindData>(message);
            }
            catch (JsonException)
            {
            }
            // A body of literal null, or one that does not parse, leaves data null and is treated
            // like bad data.
            if (data == null)
            {
                this.m_wind.CloseMask(false);
                this.m_wind.ShowMessageTips("信息有误");
                return;
            }
            if (data.errno != 0)
            {
                this.m_wind.CloseMask(false);
                this.m_wind.ShowMessageTips(data.msg);
                return;
            }

            this.m_wind.LoginSuccessRealName();
        }

        /// <summary>
        /// Writes only to the console. The mask stays open and no tip is shown.
        /// </summary>
        public void RealNameFailed(Exception exception)
        {
            Console.WriteLine("Login Code 错误: " + exception.Message);
        }
        #endregion


        #region OpenClient

        /// <summary>
        /// Reports that the client started. time is cast to int here, but ToString gives the same
        /// digits as a long would, so the signed form is unchanged.
        /// </summary>
        public void OpenClient()
        {
            TimeSpan t = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0);
            int timestamp = (int)t.TotalSeconds;
            var parameters = new Dictionary<string, object>
            {
                {"adver_str", _ad },
                {"gid", "YOUR_GAME_ID" },
                { "time", timestamp }
            };
            // 生成签名
            var sign = SignatureHelper.GenerateSignEx(parameters, "YOUR_SIGN_SECRET");
            parameters.Add("sign", sign);
            String messagelog = Newtonsoft.Json.JsonConvert.SerializeObject(parameters);
            LogTool.GetInstance().Info($"OpenClient params = {messagelog}");
            HttpPostTools.Instance.PostRequestWithCallbackEx("https://www.game-platform.example/api/microend/active", parameters, OpenClientSuccess, OpenClientFailed);
        }
        /// <summary>
        /// The response is only written to the console, and nothing in the window depends on it.
        /// </summary>
        public void OpenClientSuccess(string message)
        {
            Console.WriteLine("Open client 成功: " + message);
        }
        public void OpenClientFailed(Exception exception)
        {
            Console.WriteLine("Open client 错误: " + exception.Message);
        }
        #endregion

        #region NoticeInfo

        /// <summary>
        /// Signs only gid and time, then sends through GetWithParameters instead of a POST method.
        /// </summary>
        public void NoticeInfo()
        {
            TimeSpan t = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0);
            int timestamp = (int)t.TotalSeconds;
            var parameters = new Dictionary<string, string>
            {
                { "gid", "YOUR_GAME_ID" },
                { "time", timestamp.ToString() }
            };
            // 生成签名
            var sign = SignatureHelper.GenerateSign(parameters, "YOUR_SIGN_SECRET");
            parameters.Add("sign", sign);
            HttpPostTools.Instance.GetWithParameters("https://www.game-platform.example/api/microend/news", parameters, NoticeInfoSuccess, NoticeInfoFailed);
        }
        /// <summary>
        /// An empty body counts as no notices. A body of literal null deserializes to null and
        /// shows the re-login tip.
        /// </summary>
        public void NoticeInfoSuccess(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                m_wind.ShowMessageTips("无公告信息");
                return;
            }
            string messagelog = $"NoticeInfoSuccess message = {message}";
            LogTool.GetInstance().Info(messagelog);
            NoticeData data = JsonConvert.DeserializeObject<NoticeData>(message);
            if (data == null)
            {
                m_wind.ShowMessageTips("登录消息错误 重新登录");
                return;
            }
            // On success the parsed object goes to InitNoticeInfo, and the mask is left alone.
            m_wind.InitNoticeInfo(data);

        }

        /// <summary>
        /// Closes the mask but shows no tip. The error goes only to the console.
        /// </summary>
        public void NoticeInfoFailed(Exception exception)
        {
            m_wind.CloseMask(false);
            Console.WriteLine("Notice client 错误: " + exception.Message);
        }
        #endregion

        #region FocusInfo

        /// <summary>
        /// Follows the same flow as NoticeInfo, but with an object dictionary posted through the Ex
        /// method.
        /// </summary>
        public void FocusInfo()
        {
            TimeSpan t = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0);
            int timestamp = (int)t.TotalSeconds;
            var parameters = new Dictionary<string, object>
            {
                { "gid", "YOUR_GAME_ID" },
                { "time", timestamp }
            };
            // 生成签名
            var sign = SignatureHelper.GenerateSignEx(parameters, "YOUR_SIGN_SECRET");
            parameters.Add("sign", sign);
            HttpPostTools.Instance.PostRequestWithCallbackEx("https://www.game-platform.example/api/microend/focus", parameters, FocusInfoSuccess, FocusInfoFailed);
        }
        /// <summary>
        /// Mirrors NoticeInfoSuccess and hands the parsed FocusData to InitFocusInfo.
        /// </summary>
        public void FocusInfoSuccess(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                m_wind.ShowMessageTips("无公告信息");
                return;
            }
            string messagelog = $"FocusInfoSuccess message = {message}";
            LogTool.GetInstance().Info(messagelog);
            FocusData data = JsonConvert.DeserializeObject<FocusData>(message);
            if (data == null)
            {
                m_wind.ShowMessageTips("登录消息错误 重新登录");
                return;
            }
            m_wind.InitFocusInfo(data);

        }

        public void FocusInfoFailed(Exception exception)
        {
            m_wind.CloseMask(false);
            Console.WriteLine("Focus client 错误: " + exception.Message);
        }
        #endregion
    }
}
