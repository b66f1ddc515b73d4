/*
 * Keeps remembered account secrets as one file per key, <key>.dat, in a fixed folder under the
 * roaming application-data path. Each file is encrypted with Windows DPAPI for the current user.
 * Save and Load work on a known key. GetFirstUser, GetLastUser and GetAllUser find keys from file
 * names, and the first two also decrypt the matching file. GetFilePath builds every path and
 * creates the folder when it is missing. One lazily created instance is shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace miniDownloader
{
    public class RememberUser
    {
        // 提供一个方法来获取实例
        public static RememberUser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RememberUser();
                }
                return instance;
            }
        }

        private RememberUser()
        {
        }
        private static RememberUser instance;
        /// <summary>
        /// Protect and Unprotect both pass this array. Data written with one array cannot be
        /// decrypted with a different one.
        /// </summary>
        private static readonly byte[] Entropy = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 }; // 用于增加加密的随机性

        /// <summary>
        /// An empty value returns without touching the disk, so it neither saves nor clears an
        /// existing file. Otherwise WriteAllBytes replaces any earlier file for the same key.
        /// </summary>
        public void Save(string key, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            // 将组合字符串加密并保存到文件系统中
            byte[] encryptedData = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), Entropy, DataProtectionScope.CurrentUser);
            string path = GetFilePath(key);
            File.WriteAllBytes(path, encryptedData);

        }


        /// <summary>
        /// Returns an empty string when the file is absent or cannot be read or decrypted.
        /// </summary>
        public string Load(string key)
        {
            // An empty path means GetFilePath could not create the folder.
            if(string.IsNullOrEmpty(GetFilePath(key)))
                return "";
            if (!File.Exists(GetFilePath(key)))
                return "";

            try
            {
                // 从文件中加载加密的数据
                byte[] encryptedData = File.ReadAllBytes(GetFilePath(key));

                // 解密数据
                byte[] decryptedData = ProtectedData.Unprotect(encryptedData,
                    Entropy,
                    DataProtectionScope.CurrentUser);

                // 将解密的数据转化为字符串
                string combinedSecret = Encoding.UTF8.GetString(decryptedData);

                return combinedSecret;
            }
            catch (Exception ex)
            {
                Console.WriteLine("发生错误: " + ex.Message);
                return "";
            }
        }


        // 从系统文件中删除与某个key关联的记录
        public void Delete(string key)
        {
            // A missing file is ignored. So is a key whose path could not be built, because
            // File.Exists is false for an empty path.
            if (File.Exists(GetFilePath(key)))
            {
                File.Delete(GetFilePath(key));
            }
        }


        // 返回给定key的文件路径，假设所有文件都保存在一个特定的目录下
        private string GetFilePath(string key)
        {
            // Side effect: creates the folder when it is missing, but never the file, so a mere
            // lookup adds no account. Returns an empty string if creating the folder fails.
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string dirPath = Path.Combine(appDataPath, "rxjhpc");
            string combinedPath = Path.Combine(dirPath, $"{key}.dat");
            try
            {
                // 如果文件夹不存在，则创建它
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                    Console.WriteLine("文件夹已创建: " + dirPath);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("操作失败: " + e.Message);
                return "";
            }


            return combinedPath;
        }

        /// <summary>
        /// Returns "key|value" for the first file with a non-empty name; key player1 with value pw
        /// gives "player1|pw". Directory.GetFiles promises no order. Returns "" while the folder
        /// does not exist yet.
        /// </summary>
        public string GetFirstUser()
        {
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string combinedPath = Path.Combine(appDataPath, $"rxjhpc");
            string key  = "";
            string[] files = Directory.Exists(combinedPath) ? Directory.GetFiles(combinedPath) : new string[0];
            // If no file name is non-empty, key keeps the last name seen; with no files at all it
            // stays empty.
            foreach (var file in files)
            {
                // 获取文件名（不包括扩展名）
                key = Path.GetFileNameWithoutExtension(file);
                if (!string.IsNullOrEmpty(key))
                {
                    break;
                }
            }
            // With an empty key, the lookup below is for a file named just .dat.
            if (!File.Exists(GetFilePath(key)))
                return "";

            try
            {
                // 从文件中加载加密的数据
                byte[] encryptedData = File.ReadAllBytes(GetFilePath(key));

                // 解密数据
                byte[] decryptedData = ProtectedData.Unprotect(encryptedData,
                    Entropy,
                    DataProtectionScope.CurrentUser);

                // 将解密的数据转化为字符串
                string combinedSecret = Encoding.UTF8.GetString(decryptedData);

                return  key+"|"+ combinedSecret;
            }
            catch (Exception ex)
            {
                Console.WriteLine("发生错误: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Picks the file with the newest creation time and, unlike GetFirstUser, creates the
        /// folder when it is missing. The catch blocks only log and fall through with key still
        /// empty, which leads to the .dat lookup below.
        /// </summary>
        public string GetLastUser()
        {
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string combinedPath = Path.Combine(appDataPath, $"rxjhpc");
            string key = "";

            try
            {
                // 如果文件夹不存在，则创建它
                if (!Directory.Exists(combinedPath))
                {
                    Directory.CreateDirectory(combinedPath);
                    Console.WriteLine("已创建目录: " + combinedPath);
                }

                // 获取最近创建的文件
                FileInfo lastCreatedFile = new DirectoryInfo(combinedPath).GetFiles()
                                               .OrderByDescending(f => f.CreationTime)
                                               .FirstOrDefault();

                if (lastCreatedFile != null)
                {
                    key = Path.GetFileNameWithoutExtension(lastCreatedFile.Name);
                    Console.WriteLine($"最近创建的文件: {lastCreatedFile.Name}");
                    Console.WriteLine($"创建时间: {lastCreatedFile.CreationTime}");
                }
                else
                {
                    Console.WriteLine("文件夹中没有文件");
                    return "";
                }
            }
            catch (DirectoryNotFoundException)
            {
                Console.WriteLine("指定的目录不存在");
            }
            catch (UnauthorizedAccessException)
            {
                Console.WriteLine("没有访问该目录的权限");
            }
            catch (Exception e)
            {
                Console.WriteLine("发生错误: " + e.Message);
            }
            if (!File.Exists(GetFilePath(key)))
                return "";

            try
            {
                // 从文件中加载加密的数据
                byte[] encryptedData = File.ReadAllBytes(GetFilePath(key));

                // 解密数据
                byte[] decryptedData = ProtectedData.Unprotect(encryptedData,
                    Entropy,
                    DataProtectionScope.CurrentUser);

                // 将解密的数据转化为字符串
                string combinedSecret = Encoding.UTF8.GetString(decryptedData);

                return key + "|" + combinedSecret;
            }
            catch (Exception ex)
            {
                Console.WriteLine("发生错误: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Lists account keys from file names only; nothing is decrypted. Empty while the folder
        /// does not exist.
        /// </summary>
        public List<string> GetAllUser()
        {
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string combinedPath = Path.Combine(appDataPath, $"rxjhpc");
            string key = "";
            string[] files = Directory.Exists(combinedPath) ? Directory.GetFiles(combinedPath) : new string[0];
            List<string> users = new List<string>();
            foreach (var file in files)
            {
                // 获取文件名（不包括扩展名）
                key = Path.GetFileNameWithoutExtension(file);
                // Files are not filtered by extension, so any file in the folder is listed as an
                // account.
                if (!string.IsNullOrEmpty(key))
                {
                    users.Add(key);
                }
            }
            return users;
        }

    }

}
