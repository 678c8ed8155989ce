// Stand-in for InsERT nexo's SDK (Sfera): IDbConnectionFactory. There is no SQL Server behind the stand-in,
// so its connection answers only what the helper library asks of it: a SELECT from
// ModelDanychContainer.Asortymenty (columns ID and Naglowek_Zmieniono, the time of the product's last
// Zapisz), with an optional WHERE and ORDER BY. It fills a DataTable from the stored products and leaves
// the WHERE and ORDER BY to DataTable.Select; it is not a database engine. Anything else throws.
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;

namespace InsERT.Mox.DatabaseAccess
{
    [Flags]
    public enum DbConnectionFlags
    {
        SkipTransaction = 1,
        CreateOnlyOne = 2
    }

    public partial interface IDbConnectionFactory
    {
        DbConnection CreateConnection(DbConnectionFlags flagi);
    }

    internal partial class DbConnectionFactory : IDbConnectionFactory
    {
        readonly Uchwyt uchwyt;

        public DbConnectionFactory(Uchwyt uchwyt)
        {
            this.uchwyt = uchwyt;
        }

        public DbConnection CreateConnection(DbConnectionFlags flagi)
        {
            return new PolaczenieBazy(uchwyt.Baza, uchwyt.PodajPolaczenie().ConnectionString);
        }
    }

    internal partial class PolaczenieBazy : DbConnection
    {
        internal readonly Baza Baza;
        ConnectionState stan = ConnectionState.Closed;

        public PolaczenieBazy(Baza baza, string connectionString)
        {
            Baza = baza;
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }
        public override string Database { get { return new DbConnectionStringBuilder { ConnectionString = ConnectionString }["Initial Catalog"] as string; } }
        public override string DataSource { get { return new DbConnectionStringBuilder { ConnectionString = ConnectionString }["Data Source"] as string; } }
        public override string ServerVersion { get { return "stand-in"; } }
        public override ConnectionState State { get { return stan; } }
        /// <summary>
        /// Only flips the state; unlike a real DbConnection, no server is contacted.
        /// </summary>
        public override void Open() { stan = ConnectionState.Open; }
        public override void Close() { stan = ConnectionState.Closed; }
        /// <summary>
        /// A real DbConnection switches databases here; this stub throws.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        /// <summary>
        /// Transactions are not supported here, unlike a real DbConnection.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new NotSupportedException(); }
        protected override DbCommand CreateDbCommand() { return new PolecenieBazy { Connection = this }; }
    }

    internal partial class PolecenieBazy : DbCommand
    {
        static readonly Regex Zapytanie = new Regex(@"^\s*SELECT\s+(?<kolumny>.+?)\s+FROM\s+ModelDanychContainer\.Asortymenty(\s+WHERE\s+(?<warunek>.+?))?(\s+ORDER\s+BY\s+(?<kolejnosc>.+?))?\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { throw new NotSupportedException(); } }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var polaczenie = (PolaczenieBazy)DbConnection;
            if (polaczenie.State != ConnectionState.Open)
                throw new InvalidOperationException("Połączenie nie jest otwarte.");
            Match m = Zapytanie.Match(CommandText ?? "");
            if (!m.Success)
                throw new NotSupportedException("Stand-in odpowiada tylko na SELECT z ModelDanychContainer.Asortymenty.");
            var asortymenty = new DataTable();
            asortymenty.Columns.Add("ID", typeof(int));
            asortymenty.Columns.Add("Naglowek_Zmieniono", typeof(DateTime));
            foreach (var a in polaczenie.Baza.Encje.OfType<Asortyment>())
                asortymenty.Rows.Add(a.Id, a.Zmieniono);
            // WHERE and ORDER BY are read as DataView filter and sort expressions, not T-SQL, so
            // SQL Server syntax outside that grammar throws.
            var widok = new DataView(asortymenty, m.Groups["warunek"].Value, m.Groups["kolejnosc"].Value, DataViewRowState.CurrentRows);
            // Only plain column names work: a * or an alias makes ToTable throw, where SQL Server
            // would accept it.
            return widok.ToTable(false, m.Groups["kolumny"].Value.Split(',').Select(k => k.Trim()).ToArray()).CreateDataReader();
        }

        public override int ExecuteNonQuery() { throw new NotSupportedException(); }
        public override object ExecuteScalar() { throw new NotSupportedException(); }
        public override void Cancel() { throw new NotSupportedException(); }
        public override void Prepare() { throw new NotSupportedException(); }
        protected override DbParameter CreateDbParameter() { throw new NotSupportedException(); }
    }
}
