/*
 * Declares one method that hands out a SQLite connection for callers to use.
 */
using SQLite;

namespace altevik
{
    public interface sqlite_interface
    {
        SQLiteConnection getconnection();
    }
}
