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
            if (polaczenie.State != ConnectionState.Open) polaczenie.Open();
            try
            {
                foreach (var partia in Regex.Split(skrypt, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(p => !string.IsNullOrWhiteSpace(p)))
                {
                    using (var cmd = new SqlCommand(partia, polaczenie))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (zamknijPolaczenie) polaczenie.Close();
            }
        }
    }
}
