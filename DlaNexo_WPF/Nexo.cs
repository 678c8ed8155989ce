using System.Data;
using System.Data.SqlClient;

namespace DlaNexo_WPF
{
    /// <summary>
    /// Odczyty z bazy nexo: NIP i nazwa własnej firmy, operatorzy.
    /// </summary>
    public static class Nexo
    {
        private const string SqlFirma = "SELECT TOP 1 p.{0} FROM ModelDanychContainer.Podmioty p INNER JOIN ModelDanychContainer.Firmy f ON f.Podmiot_Id = p.Id ORDER BY f.Id";

        public static string DajNIP(SqlConnection polaczenie)
        {
            return Wartosc(polaczenie, string.Format(SqlFirma, "NIP"));
        }

        /// <param name="opisPolaczenia">Odszyfrowane dane połączenia (<see cref="PolaczenieNexo"/>).</param>
        public static string DajNIP(string opisPolaczenia)
        {
            using (var polaczenie = new SqlConnection(PolaczenieNexo.Odczytaj(opisPolaczenia).ConnectionString()))
            {
                return DajNIP(polaczenie);
            }
        }

        public static string DajNazwe(SqlConnection polaczenie)
        {
            return Wartosc(polaczenie, string.Format(SqlFirma, "NazwaSkrocona"));
        }

        /// <summary>
        /// Login (identyfikator) operatora nexo o podanym Id.
        /// </summary>
        public static string DajLoginDla(int idUzytkownika, string opisPolaczenia)
        {
            using (var polaczenie = new SqlConnection(PolaczenieNexo.Odczytaj(opisPolaczenia).ConnectionString()))
            {
                return Wartosc(polaczenie, "SELECT Identyfikator FROM ModelDanychContainer.Uzytkownicy WHERE Id = @id", new SqlParameter("@id", idUzytkownika));
            }
        }

        /// <summary>
        /// Operatorzy nexo: kolumny Id i Identyfikator.
        /// </summary>
        public static DataTable DajOperatorow(string connectionString)
        {
            var operatorzy = new DataTable();
            using (var adapter = new SqlDataAdapter("SELECT Id, Identyfikator FROM ModelDanychContainer.Uzytkownicy ORDER BY Identyfikator", connectionString))
            {
                adapter.Fill(operatorzy);
            }
            return operatorzy;
        }

        /// <summary>
        /// Pierwsza wartość zapytania jako tekst (pusty, gdy brak). Połączenie zostaje w stanie, w
        /// jakim je podano.
        /// </summary>
        private static string Wartosc(SqlConnection polaczenie, string sql, params SqlParameter[] parametry)
        {
            bool otwarte = polaczenie.State == ConnectionState.Open;
            if (!otwarte) polaczenie.Open();
            try
            {
                using (var cmd = new SqlCommand(sql, polaczenie))
                {
                    cmd.Parameters.AddRange(parametry);
                    return cmd.ExecuteScalar()?.ToString() ?? string.Empty;
                }
            }
            finally
            {
                if (!otwarte) polaczenie.Close();
            }
        }
    }
}
