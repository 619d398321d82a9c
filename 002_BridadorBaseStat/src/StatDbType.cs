/*
 * Database kinds start at 1, so the default value 0 matches no named member.
 */
namespace Bridador.BaseStat
{
    public enum StatDbType
    {
        DB_TYPE_UNKNOW = 1,
        DB_TYPE_SQL = 0X2,
        DB_TYPE_ORACLE = 0x3,
        DB_TYPE_ACCESS = 0x4,
        DB_TYPE_SQLITE = 0X5,
        DB_TYPE_POSTGRESQL = 0x6,
        /// <summary>
        /// Sqlite3 and StatDbTypeSqlite4 both equal 5, SqlServer equals 2 and Oracle equals 3.
        /// </summary>
        Sqlite3 = DB_TYPE_SQLITE, StatDbTypeSqlite4 = DB_TYPE_SQLITE, SqlServer = DB_TYPE_SQL, Oracle = DB_TYPE_ORACLE
    }
}
