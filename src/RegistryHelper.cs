/*
 * Stores, reads and deletes named values under one fixed subkey of HKEY_CURRENT_USER, so each
 * Windows user has their own settings. Every call opens and disposes its own key handle.
 */
using Microsoft.Win32;

namespace miniDownloader
{
    public static class RegistryHelper
    {
        private const string BasePath = @"Software\valdara\rxjh";

        public static void SaveSetting(string key, object value)
        {
            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(BasePath))
            {
                registryKey.SetValue(key, value);
            }
        }

        /// <summary>
        /// If the subkey was never created, the ?. makes the result null, not defaultValue.
        /// </summary>
        public static object GetSetting(string key, object defaultValue = null)
        {
            using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(BasePath))
            {
                return registryKey?.GetValue(key, defaultValue);
            }
        }

        public static void DeleteSetting(string key)
        {
            // A value that was never saved is no error.
            using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(BasePath, true))
            {
                registryKey?.DeleteValue(key, false);
            }
        }
    }
}
