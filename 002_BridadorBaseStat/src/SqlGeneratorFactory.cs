/*
 * Maps a StatDbType to its generator: Access, Oracle, SQL Server or SQLite. Any other value gives
 * a NoneSqlGenerator, so the result is never null, but callers must still handle its null adapter.
 */
namespace Bridador.BaseStat
{
   public sealed  class SqlGeneratorFactory
    {
        public static SqlGenerator CreateGenerator(StatDbType dbType)
        {
            SqlGenerator sqlGenerator = new NoneSqlGenerator();

            if (dbType == StatDbType.DB_TYPE_ACCESS)
            {
                sqlGenerator = new AccessSqlGenerator();
            }
            else if (dbType == StatDbType.DB_TYPE_ORACLE)
            {
                sqlGenerator = new OracleSqlGenerator();
            }
            else if (dbType == StatDbType.DB_TYPE_SQL)
            {
                sqlGenerator = new SqlSqlGenerator();
            }
            else if (dbType == StatDbType.DB_TYPE_SQLITE)
            {
                sqlGenerator = new SqlliteSqlGenerator(); 
            }
            return sqlGenerator;
        }
    }
}
