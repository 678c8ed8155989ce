/*
 * Reads and writes one licence row per tax Id, program and version in a table of the database.
 * WczytajDaneLicencjiDB fills the properties from the matching row and returns whether such a row
 * exists. ZapiszLicencjeDB creates the table when it is missing and replaces the row for the key.
 * Reading uses the constructor's program and version, while writing takes them as arguments.
 * Reading closes the connection only on request; writing restores the state it found.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DlaNexo_WPF
{
    /// <summary>
    /// Licencja programu dla firmy (NIP) i wersji, przechowywana w bazie nexo w tabeli
    /// [__i-sys_Licencje]. Zapisuje ją program po pobraniu z serwera licencji.
    /// </summary>
    public class Licencja
    {
        /// <summary>
        /// The name is bracketed because it holds hyphens. It is pasted into the SQL text, while
        /// every value is passed as a parameter.
        /// </summary>
        private const string Tabela = "dbo.[__i-sys_Licencje]";
        private readonly string nip;
        private readonly string nazwaProgramu;
        private readonly string wersjaProgramu;

        public Licencja(string nip, string nazwaProgramu, string wersjaProgramu)
        {
            this.nip = nip;
            this.nazwaProgramu = nazwaProgramu;
            this.wersjaProgramu = wersjaProgramu;
        }

        public bool CzyDemo { get; private set; }
        public DateTime DataWaznosci { get; private set; }
        public int IleStanowisk { get; private set; }
        public string NrLicencji { get; private set; }
        public string Dystrybutor { get; private set; }

        /// <summary>
        /// Numer wczytanej licencji, pusty gdy jej nie ma.
        /// </summary>
        public string DajNrLicencji => NrLicencji ?? string.Empty;

        /// <summary>
        /// Before a successful read this formats DateTime.MinValue in the current culture.
        /// </summary>
        public string DajDateLicencji => DataWaznosci.ToShortDateString();

        /// <summary>
        /// Wczytuje licencję tej firmy, programu i wersji; true, gdy jest zapisana.
        /// </summary>
        /// <param name="zamknijPolaczenie">Zamyka połączenie po odczycie.</param>
        public bool WczytajDaneLicencjiDB(SqlConnection polaczenie, bool zamknijPolaczenie)
        {
            if (polaczenie.State != ConnectionState.Open) polaczenie.Open();
            try
            {
                // When the table is missing, the OBJECT_ID guard returns no result set, so Read
                // gives false and the method returns false instead of failing. Rows with an empty
                // Licencja are skipped.
                using (var cmd = new SqlCommand($"IF OBJECT_ID(N'{Tabela}') IS NOT NULL SELECT CzyDemo, DataWaznosci, IleStanowisk, NrLicencji, Dystrybutor FROM {Tabela} WHERE NIP = @nip AND Program = @program AND Wersja = @wersja AND Licencja <> ''", polaczenie))
                {
                    cmd.Parameters.AddWithValue("@nip", nip);
                    cmd.Parameters.AddWithValue("@program", nazwaProgramu);
                    cmd.Parameters.AddWithValue("@wersja", wersjaProgramu);
                    using (var r = cmd.ExecuteReader())
                    {
                        // NIP, program and version form the key, so at most one row can match.
                        if (!r.Read()) return false;
                        // The column order follows the SELECT list. GetString would throw on NULL,
                        // but every column of a table created by ZapiszLicencjeDB is NOT NULL.
                        CzyDemo = r.GetBoolean(0);
                        DataWaznosci = r.GetDateTime(1);
                        IleStanowisk = r.GetInt32(2);
                        NrLicencji = r.GetString(3);
                        Dystrybutor = r.GetString(4);
                        return true;
                    }
                }
            }
            finally
            {
                if (zamknijPolaczenie) polaczenie.Close();
            }
        }

        /// <summary>
        /// Zapisuje (zastępuje) licencję firmy dla programu i wersji; tworzy tabelę, gdy jej nie ma.
        /// </summary>
        public void ZapiszLicencjeDB(SqlConnection polaczenie, string nazwa, string wersja, bool czyDemo, string licencja, DateTime dataWaznosci, int ileStanowisk, string nrLicencji, string daneDystrybutora, int wersjaGeneratora)
        {
            // One batch creates the table if it is missing, deletes the row with the same key,
            // then inserts the new row. The delete lets the insert pass the primary key. The
            // INSERT has no column list, so the values must follow the CREATE TABLE column order.
            const string sql = "IF OBJECT_ID(N'" + Tabela + "') IS NULL CREATE TABLE " + Tabela + " (NIP nvarchar(20) NOT NULL, Program nvarchar(100) NOT NULL, Wersja nvarchar(20) NOT NULL, CzyDemo bit NOT NULL, Licencja nvarchar(max) NOT NULL, DataWaznosci date NOT NULL, IleStanowisk int NOT NULL, NrLicencji nvarchar(50) NOT NULL, Dystrybutor nvarchar(max) NOT NULL, WersjaGeneratora int NOT NULL, PRIMARY KEY (NIP, Program, Wersja));"
                + " DELETE FROM " + Tabela + " WHERE NIP = @nip AND Program = @program AND Wersja = @wersja;"
                + " INSERT INTO " + Tabela + " VALUES (@nip, @program, @wersja, @czyDemo, @licencja, @dataWaznosci, @ileStanowisk, @nrLicencji, @dystrybutor, @wersjaGeneratora);";
            // Only a connection opened here is closed again.
            bool otwarte = polaczenie.State == ConnectionState.Open;
            if (!otwarte) polaczenie.Open();
            try
            {
                using (var cmd = new SqlCommand(sql, polaczenie))
                {
                    cmd.Parameters.AddWithValue("@nip", nip);
                    cmd.Parameters.AddWithValue("@program", nazwa);
                    cmd.Parameters.AddWithValue("@wersja", wersja);
                    cmd.Parameters.AddWithValue("@czyDemo", czyDemo);
                    cmd.Parameters.AddWithValue("@licencja", licencja);
                    cmd.Parameters.AddWithValue("@dataWaznosci", dataWaznosci);
                    cmd.Parameters.AddWithValue("@ileStanowisk", ileStanowisk);
                    // Null becomes an empty string because these columns are NOT NULL.
                    cmd.Parameters.AddWithValue("@nrLicencji", nrLicencji ?? string.Empty);
                    cmd.Parameters.AddWithValue("@dystrybutor", daneDystrybutora ?? string.Empty);
                    cmd.Parameters.AddWithValue("@wersjaGeneratora", wersjaGeneratora);
                    cmd.ExecuteNonQuery();
                }
            }
            finally
            {
                if (!otwarte) polaczenie.Close();
            }
        }
    }
}
