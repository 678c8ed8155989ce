using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;

namespace Pomocne
{
    /// <summary>
    /// Odczyt arkusza Excela (.xls, .xlsx) przez OLE DB (dostawca Microsoft ACE). Pierwszy wiersz
    /// arkusza to nazwy kolumn.
    /// </summary>
    public class DlaExcel
    {
        public string GetConnectionString(string sciezka)
        {
            var csb = new OleDbConnectionStringBuilder { Provider = "Microsoft.ACE.OLEDB.12.0", DataSource = sciezka };
            csb["Extended Properties"] = (Path.GetExtension(sciezka).ToLower() == ".xls" ? "Excel 8.0" : "Excel 12.0 Xml") + ";HDR=YES;IMEX=1";
            return csb.ConnectionString;
        }

        /// <summary>
        /// Kolumny pierwszego arkusza: Tables[0] bez wierszy.
        /// </summary>
        public DataSet CzytajKolumnyExcel(string connectionString)
        {
            var ds = new DataSet();
            using (var polaczenie = new OleDbConnection(connectionString))
            {
                polaczenie.Open();
                using (var adapter = new OleDbDataAdapter($"SELECT * FROM [{PierwszyArkusz(polaczenie)}]", polaczenie))
                {
                    adapter.FillSchema(ds, SchemaType.Source);
                }
            }
            return ds;
        }

        /// <summary>
        /// Wiersze pierwszego arkusza wg zapytania bez FROM ("SELECT [kolumna] as [Pole], ...").
        /// </summary>
        public DataTable CzytajDane(string connectionString, string select)
        {
            var dane = new DataTable();
            using (var polaczenie = new OleDbConnection(connectionString))
            {
                polaczenie.Open();
                using (var adapter = new OleDbDataAdapter($"{select} FROM [{PierwszyArkusz(polaczenie)}]", polaczenie))
                {
                    adapter.Fill(dane);
                }
            }
            return dane;
        }

        /// <summary>
        /// Pierwszy arkusz wg nazwy (OLE DB podaje arkusze alfabetycznie); nazwy arkuszy kończą się
        /// na $, pozostałe to nazwane zakresy.
        /// </summary>
        private static string PierwszyArkusz(OleDbConnection polaczenie)
        {
            return polaczenie.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null).Rows.Cast<DataRow>()
                .Select(r => r["TABLE_NAME"].ToString().Trim('\''))
                .First(n => n.EndsWith("$"));
        }
    }
}
