using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;

namespace MireTec.DAL
{
    /// <summary>
    /// System.Data.SQLite.EF6 generates "... WHERE last_rows_affected() > 0 AND [Id] = last_insert_rowid()"
    /// after INSERT/UPDATE with store-generated columns. last_rows_affected() is provided only by the
    /// SQLite.Interop native library of System.Data.SQLite 1.0.x; the plain e_sqlite3 used by
    /// System.Data.SQLite 2.x lacks it. Core SQLite's changes() has identical semantics.
    /// </summary>
    public class SqliteLastRowsAffectedInterceptor : IDbCommandInterceptor
    {
        static void Fix(DbCommand c)
        {
            if (c.CommandText != null && c.CommandText.Contains("last_rows_affected()"))
                c.CommandText = c.CommandText.Replace("last_rows_affected()", "changes()");
        }
        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> ctx) { Fix(command); }
        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> ctx) { }
        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> ctx) { Fix(command); }
        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> ctx) { }
        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> ctx) { Fix(command); }
        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> ctx) { }
    }
}
