using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

// Both classes under test use paths relative to the working folder, so the tests change it
// and must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelreTia.Tests
{
    /// <summary>
    /// Runs each test in a new empty folder as the current directory.
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        private readonly string previousDirectory = Directory.GetCurrentDirectory();
        private readonly string folder = Directory.CreateTempSubdirectory("selretia-").FullName;

        protected TempFolderTest()
        {
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            Directory.SetCurrentDirectory(previousDirectory);
            Directory.Delete(folder, true);
        }
    }
}
