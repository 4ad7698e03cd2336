/*
 * Opens a new SQLite connection to altevik.db3 in the local application data folder on each call,
 * creating the folder first, and registers itself with DependencyService as sqlite_interface.
 */
using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(altevik.sqlite_connection))]
namespace altevik
{
    public class sqlite_connection : sqlite_interface
    {
        public SQLiteConnection getconnection()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Directory.CreateDirectory(folder);
            return new SQLiteConnection(Path.Combine(folder, "altevik.db3"));
        }
    }
}
