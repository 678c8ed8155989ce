using System.Data.SqlClient;
using System.Linq;

namespace DlaNexo_WPF
{
    /// <summary>
    /// Dane połączenia z bazą nexo tak, jak je zapisuje okno ParametryPolaczeniaNexo:
    /// "SQL=True;Serwer=...;User=...;Haslo=...;Baza=..." (SQL=True: logowanie użytkownikiem SQL,
    /// False: logowanie Windows).
    /// </summary>
    public class PolaczenieNexo
    {
        public bool LogowanieSQL { get; set; }
        public string Serwer { get; set; }
        public string User { get; set; }
        public string Haslo { get; set; }
        public string Baza { get; set; }

        public override string ToString()
        {
            return $"SQL={LogowanieSQL};Serwer={Serwer};User={User};Haslo={Haslo};Baza={Baza}";
        }

        public static PolaczenieNexo Odczytaj(string opis)
        {
            var pola = opis.Split(';').Select(x => x.Split(new[] { '=' }, 2)[1]).ToArray();
            return new PolaczenieNexo { LogowanieSQL = pola[0].ToLower() == "true", Serwer = pola[1], User = pola[2], Haslo = pola[3], Baza = pola[4] };
        }

        /// <summary>
        /// Connection string SQL Servera do bazy nexo.
        /// </summary>
        public string ConnectionString()
        {
            var csb = new SqlConnectionStringBuilder { DataSource = Serwer, InitialCatalog = Baza, IntegratedSecurity = !LogowanieSQL };
            if (LogowanieSQL)
            {
                csb.UserID = User;
                csb.Password = Haslo;
            }
            return csb.ConnectionString;
        }

        /// <summary>
        /// Zaszyfrowany użytkownik nexo w postaci "id|nazwa|hasło".
        /// </summary>
        public static string Uzytkownik(int id, string nazwa, string haslo)
        {
            return Szyfrowanie.Szyfrujv2($"{id}|{nazwa}|{haslo}");
        }
    }
}
