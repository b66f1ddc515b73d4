/*
 * Each test runs RememberUser in its own fresh configuration folder and puts the environment back
 * in Dispose. The first test follows one account through saving, loading, listing and deleting.
 * The second test reads from a folder that has not been created yet.
 */
using System;
using System.IO;
using Xunit;

namespace miniDownloader.Tests
{
    /// <summary>
    /// Mono takes ApplicationData from XDG_CONFIG_HOME, so the accounts land in a folder of the
    /// test's own.
    /// </summary>
    public class RememberUserTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore the variable; xUnit builds a new instance for each test, so
        /// every test gets its own random folder.
        /// </summary>
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public RememberUserTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            Directory.Delete(_config, true);
        }

        [Fact]
        public void SavedAccountIsListedLoadedAndDeleted()
        {
            var users = RememberUser.Instance;
            // A new folder holds no accounts, so the last user comes back as an empty string.
            Assert.Equal("", users.GetLastUser());

            users.Save("player1", "pw|1");

            Assert.Equal("pw|1", users.Load("player1"));
            Assert.Equal(new[] { "player1" }, users.GetAllUser());
            // The last user joins the name and password with '|', which is the form MainWindow's
            // constructor splits.
            Assert.Equal("player1|pw|1", users.GetLastUser());
            users.Delete("player1");
            Assert.Empty(users.GetAllUser());
        }

        [Fact]
        public void BeforeTheFolderExistsNoUserIsFound()
        {
            var users = RememberUser.Instance;

            Assert.Empty(users.GetAllUser());
            Assert.Equal("", users.GetFirstUser());
        }
    }
}
