/*
 * Tests the connection settings as they are stored encrypted. Szyfrujv2 encrypts the text form of
 * PolaczenieNexo, and Deszyfrujv2 followed by Odczytaj rebuilds it. Settings.Default.sSqlConn
 * builds a SqlConnection from the encrypted sConnS and gives back the same instance until sConnS
 * changes.
 */
using DlaNexo_WPF;
using i_ImpExl2Nexo.Properties;
using Xunit;

namespace i_ImpExl2nexo.Tests
{
    public class PolaczenieTests
    {
        /// <summary>
        /// Shared SQL-login settings. The password contains '=', so parsing must not split a value
        /// on that character.
        /// </summary>
        private static readonly PolaczenieNexo Sql = new PolaczenieNexo { LogowanieSQL = true, Serwer = @"srv\NEXO", User = "sa", Haslo = "ta=jne", Baza = "Nexo_Firma" };

        [Fact]
        public void OknoPolaczenia_ZapisujeTo_CoDeszyfrujv2OddajeWUkladzieZalogujDoSfery()
        {
            var zapis = Szyfrowanie.Szyfrujv2(Sql.ToString());
            // The encrypted text must not contain the plain password.
            Assert.DoesNotContain("ta=jne", zapis);

            // ZalogujDoSfery reads it as the licence check does; a value may itself hold '='.
            var odczytane = PolaczenieNexo.Odczytaj(Szyfrowanie.Deszyfrujv2(zapis));
            // All five fields come back, and the password is whole despite its '='.
            Assert.Equal(new object[] { true, @"srv\NEXO", "sa", "ta=jne", "Nexo_Firma" }, new object[] { odczytane.LogowanieSQL, odczytane.Serwer, odczytane.User, odczytane.Haslo, odczytane.Baza });
            // Uzytkownik joins the id, name and password with '|' and encrypts the result, so 7,
            // "Szef", "haslo" decrypts to "7|Szef|haslo".
            Assert.Equal("7|Szef|haslo", Szyfrowanie.Deszyfrujv2(PolaczenieNexo.Uzytkownik(7, "Szef", "haslo")));
        }

        [Fact]
        public void sSqlConn_JednoPolaczenieZBazaZsConnS_NowePoZmianie()
        {
            // sSqlConn is derived from sConnS, so setting sConnS comes first.
            Settings.Default.sConnS = Szyfrowanie.Szyfrujv2(Sql.ToString());
            var polaczenie = Settings.Default.sSqlConn;
            Assert.Equal("Nexo_Firma", polaczenie.Database);
            Assert.Equal(@"srv\NEXO", polaczenie.DataSource);
            // A second read with sConnS unchanged gives back the cached connection.
            Assert.Same(polaczenie, Settings.Default.sSqlConn);

            // LogowanieSQL is left unset and the credentials are empty, so the new connection
            // should use Windows authentication.
            Settings.Default.sConnS = Szyfrowanie.Szyfrujv2(new PolaczenieNexo { Serwer = "srv2", User = "", Haslo = "", Baza = "Nexo_Inna" }.ToString());
            // SqlConnection does not expose IntegratedSecurity, so the connection string is parsed
            // again with a builder.
            var windows = new System.Data.SqlClient.SqlConnectionStringBuilder(Settings.Default.sSqlConn.ConnectionString);
            Assert.Equal("Nexo_Inna", windows.InitialCatalog);
            Assert.True(windows.IntegratedSecurity);
        }
    }
}
