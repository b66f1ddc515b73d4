/*
 * Appends timestamped, levelled lines to a text file under the user's roaming application-data
 * folder. GetInstance lazily creates one shared logger named "log". Its constructor creates the
 * folder and an empty file up front. Each write opens, appends to and closes the file, so nothing
 * stays open between calls.
 */
using System;
using System.Text;
using System.IO;

namespace miniDownloader
{
    public class LogTool
    {
        private static LogTool log;
        public static LogTool GetInstance()
        {
            if (log == null)
            {
                log = new LogTool("log");
            }
            return log;
        }

        public string logFile="";
        /// <summary>
        /// Produces the date, an underscore, the 24-hour time and four fractional-second digits
        /// inside brackets, then a space before the text.
        /// </summary>
        String FORMAT = "[yyyy-MM-dd_HH:mm:ss_ffff] ";

        public LogTool(string LogName)
        {
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string appName = "热血江湖";
            string dirPath = Path.Combine(appDataPath, appName);
            string combinedPath = Path.Combine(dirPath, $"{LogName}.txt");
            // Because logFile is still empty, Combine returns combinedPath unchanged, so the name
            // "log" gives <AppData>/<folder>/log.txt.
            logFile = Path.Combine(combinedPath, logFile);

            string filePath = Path.GetDirectoryName(logFile);
            if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);

            if (!File.Exists(logFile))
            {
                FileStream stream = File.Create(logFile);
                stream.Close();
            }
        }

        private void Init(string logFile)
        {
            this.logFile = logFile;
            string filePath= Path.GetDirectoryName(logFile);
            if (!Directory.Exists(filePath))  Directory.CreateDirectory(filePath);

            if (!File.Exists(logFile))
            {
                FileStream stream = File.Create(logFile);
                stream.Close();
            }
        }

        //写入文本  
        private void Write(String text)
        {
            using (StreamWriter stream = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                stream.Write(DateTime.Now.ToString(FORMAT) + text);
            }
        }

        //写入一行文本  
        private void WriteLine(string text)
        {
            // Any failure to open or write, such as a lock held by another process, drops the
            // line, so callers never fail because of logging.
            try
            {
                text += "\r\n";
                using (StreamWriter stream = new StreamWriter(logFile, true, Encoding.UTF8))
                {
                    stream.Write(DateTime.Now.ToString(FORMAT) + text);
                    stream.Flush();
                }
            }
            catch (Exception)
            {}
        }

        public void Info(string text)
        {
            // Info and Error differ only in the prefix put before the text.
            WriteLine("INFO:" + text);
        }

        public void Error(string text)
        {
            WriteLine("ERROR:" + text);
        }
    }
}
