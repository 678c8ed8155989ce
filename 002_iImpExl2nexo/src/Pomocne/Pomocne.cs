/*
 * Runs SQL scripts in batches and saves a profile value through a stored procedure. RunSQL cuts a
 * script at lines that hold only GO and runs each piece as its own command. ZapiszProfil takes the
 * operator Id from the decrypted saved user and calls the procedure on the shared settings
 * connection. It opens that connection when needed and closes it in every case.
 */
using DlaNexo_WPF;
using i_ImpExl2Nexo.Properties;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace i_ImpExl2Nexo.Pomocne
{
    public static class Pomocne
    {
        /// <summary>
        /// Wykonuje skrypt SQL partiami rozdzielonymi wierszami "GO". Otwiera zamknięte połączenie.
        /// </summary>
        /// <param name="zamknijPolaczenie">Zamyka połączenie po wykonaniu skryptu.</param>
        public static void RunSQL(SqlConnection polaczenie, string skrypt, bool zamknijPolaczenie)
        {
            // A closed connection is opened here. When zamknijPolaczenie is true it is closed at
            // the end, even if the caller had it open already.
            if (polaczenie.State != ConnectionState.Open) polaczenie.Open();
            try
            {
                // Lines holding only GO (in any case, with whitespace around it allowed) split the
                // script. For example, "CREATE ...\nGO\nINSERT ...\ngo\n" gives two batches. Blank
                // pieces, such as the one after a trailing GO, are dropped.
                foreach (var partia in Regex.Split(skrypt, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(p => !string.IsNullOrWhiteSpace(p)))
                {
                    using (var cmd = new SqlCommand(partia, polaczenie))
                    {
                        // Batches run one by one without a transaction, so a failing batch stops
                        // the loop and the earlier batches stay applied.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (zamknijPolaczenie) polaczenie.Close();
            }
        }

        /// <summary>
        /// Zapisuje profil (JSON) w bazie nexo procedurą [__i-sys_Zapisz_Parametr] pod nazwą programu,
        /// nazwą profilu i Id użytkownika z zapisanych danych operatora.
        /// </summary>
        public static void ZapiszProfil(string nazwaProfilu, string wartosc)
        {
            // sUser decrypts to "id|name|password", so "7|op|pw" gives 7. A first field that is
            // not a number throws here.
            int idUsera = Convert.ToInt32(Szyfrowanie.Deszyfrujv2(Settings.Default.sUser).Split('|')[0]);
            using (SqlCommand cmd = new SqlCommand("[__i-sys_Zapisz_Parametr]", Settings.Default.sSqlConn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@nazwa_app", SqlDbType.NVarChar).Value = Settings.Default.Nazwa;
                cmd.Parameters.Add("@nazwa_profilu", SqlDbType.NVarChar).Value = nazwaProfilu;
                cmd.Parameters.Add("@id_usera", SqlDbType.Int).Value = idUsera;
                cmd.Parameters.Add("@wartosc", SqlDbType.NVarChar).Value = wartosc;
                if (cmd.Connection.State != ConnectionState.Open) cmd.Connection.Open();
                try
                {
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    // The shared connection is closed even if it was open before the call.
                    cmd.Connection.Close();
                }
            }
        }
    }
}
