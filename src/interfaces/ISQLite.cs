/*
 * Declares one lookup that turns a database file name into a path string.
 */
namespace manager2020.interfaces
{
    public interface ISQLite
    {
        string GetDatabasePath(string filename);
    }
}
