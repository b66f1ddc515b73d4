/*
 * Checks three local pieces: LogTool appending an info line to its log file, RegistryHelper
 * saving, reading and deleting a setting, and UsernameViewModel's commands switching between the
 * login and register panels.
 */
using System;
using System.ComponentModel;
using System.IO;
using miniDownloader.View_Model;
using Xunit;

namespace miniDownloader.Tests
{
    public class LocalPartsTests
    {
        [Fact]
        public void LogInfoAppendsAnInfoLine()
        {
            // A fresh GUID lets the check find this run's line among any earlier lines in the
            // shared log file.
            string marker = Guid.NewGuid().ToString();

            LogTool.GetInstance().Info(marker);

            Assert.Contains("INFO:" + marker, File.ReadAllText(LogTool.GetInstance().logFile));
        }

        [Fact]
        public void RegistrySettingIsSavedReadAndDeleted()
        {
            RegistryHelper.SaveSetting("test", "value");
            Assert.Equal("value", RegistryHelper.GetSetting("test"));

            RegistryHelper.DeleteSetting("test");
            // Once the value is deleted, the default passed in comes back.
            Assert.Equal("none", RegistryHelper.GetSetting("test", "none"));

            // A value that is no longer there is deleted quietly.
            RegistryHelper.DeleteSetting("test");
        }

        [Fact]
        public void SwitchCommandsFlipTheLoginPanel()
        {
            var model = new UsernameViewModel();
            string changed = null;
            model.PropertyChanged += (sender, e) => changed = e.PropertyName;

            // Switching to register hides the login panel and raises PropertyChanged for
            // IsLoginPanelVisible.
            model.SwitchToRegisterCommand.Execute(null);
            Assert.False(model.IsLoginPanelVisible);
            Assert.Equal(nameof(UsernameViewModel.IsLoginPanelVisible), changed);

            model.SwitchToLoginCommand.Execute(null);
            Assert.True(model.IsLoginPanelVisible);
        }
    }
}
