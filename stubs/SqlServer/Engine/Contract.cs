// Stand-in for Microsoft SQL Server (used only because no SQL Server can run on these machines):
// the contract between the TDS front end (Tds/) and the T-SQL engine over SQLite (Engine/).
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    /// <summary>SQL Server data types the stand-in reports on the wire.</summary>
    public enum SqlType
    {
        Bit, TinyInt, SmallInt, Int, BigInt, Decimal, Money, Float, Real,
        DateTime, Date, Time, DateTime2, NVarChar, VarChar, NChar, Char, NText, Text,
        UniqueIdentifier, VarBinary, Binary, Image
    }

    /// <summary>A type with its facets. Length -1 means (max).</summary>
    public sealed class SqlTypeInfo
    {
        public SqlType Type { get; set; }
        public int Length { get; set; }
        public byte Precision { get; set; }
        public byte Scale { get; set; }

        public SqlTypeInfo(SqlType type, int length = 0, byte precision = 0, byte scale = 0)
        {
            Type = type;
            Length = length;
            Precision = precision;
            Scale = scale;
        }
    }

    /// <summary>A result-set column.</summary>
    public sealed class Column
    {
        public string Name { get; set; } = "";
        public SqlTypeInfo Type { get; set; } = new SqlTypeInfo(SqlType.NVarChar, 4000);
        public bool Nullable { get; set; } = true;
    }

    /// <summary>
    /// An RPC parameter. Name includes the '@' (empty for positional ones). Value is null for NULL,
    /// else one of bool, byte, short, int, long, decimal, double, float, DateTime, TimeSpan,
    /// string, Guid, byte[].
    /// </summary>
    public sealed class Parameter
    {
        public string Name { get; set; } = "";
        public SqlTypeInfo Type { get; set; } = new SqlTypeInfo(SqlType.NVarChar, 4000);
        public object? Value { get; set; }
        public bool IsOutput { get; set; }
    }

    /// <summary>Where the engine streams what a batch or RPC returns, in order.</summary>
    public interface IResultSink
    {
        void BeginResultSet(IReadOnlyList<Column> columns);
        /// <summary>values hold CLR values as for Parameter.Value; null for NULL.</summary>
        void Row(object?[] values);
        void EndResultSet(long rowCount);
        /// <summary>One statement finished; rowCount is set for DML (rows affected).</summary>
        void Done(long? rowCount);
        /// <summary>PRINT and other informational messages.</summary>
        void Info(string message);
    }

    /// <summary>An error raised by T-SQL (RAISERROR/THROW) or by the engine; it ends the batch.</summary>
    public sealed class SqlErrorException : Exception
    {
        public int Number { get; }
        public byte Severity { get; }
        public byte State { get; }
        public int LineNumber { get; set; }
        public string ProcedureName { get; set; } = "";

        public SqlErrorException(string message, int number = 50000, byte severity = 16, byte state = 1)
            : base(message)
        {
            Number = number;
            Severity = severity;
            State = state;
        }
    }

    /// <summary>What an RPC gives back besides its result sets.</summary>
    public sealed class RpcResult
    {
        public int ReturnStatus { get; set; }
        /// <summary>The output parameters with their final values, in the order they were sent.</summary>
        public List<Parameter> Outputs { get; } = new List<Parameter>();
    }

    public interface IEngine
    {
        /// <summary>Runs T-SQL scripts (split on GO lines) in a database, creating it if new.</summary>
        void RunScript(string database, string script);
        /// <summary>A connection's session; database is the login's Initial Catalog.</summary>
        ISession OpenSession(string database);
    }

    public interface ISession : IDisposable
    {
        string Database { get; }
        /// <summary>Number of open transactions (@@TRANCOUNT).</summary>
        int TransactionCount { get; }
        /// <summary>A SQL batch as sent in a SQLBatch packet.</summary>
        void ExecuteBatch(string sql, IResultSink sink);
        /// <summary>
        /// An RPC: "sp_executesql" (parameters: statement, declaration, then the values) or a
        /// stored procedure by name (possibly "dbo.X" or "[dbo].[X]").
        /// </summary>
        RpcResult ExecuteRpc(string procedureName, IReadOnlyList<Parameter> parameters, IResultSink sink);
        /// <summary>Transaction-manager requests (TDS packet type 14).</summary>
        void BeginTransaction();
        void Commit();
        void Rollback();
    }
}
