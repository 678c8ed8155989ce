using DlaNexo_WPF;
using i_ImpExl2Nexo.Properties;
using System.Linq;
using Xunit;

namespace i_ImpExl2nexo.Tests
{
    public class PolaczenieTests
    {
        private static readonly PolaczenieNexo Sql = new PolaczenieNexo { LogowanieSQL = true, Serwer = @"srv\NEXO", User = "sa", Haslo = "tajne", Baza = "Nexo_Firma" };

        [Fact]
        public void OknoPolaczenia_ZapisujeTo_CoDeszyfrujv2OddajeWUkladzieZalogujDoSfery()
        {
            var zapis = Szyfrowanie.Szyfrujv2(Sql.ToString());
            Assert.DoesNotContain("tajne", zapis);

            // ZalogujDoSfery: [0] SQL login flag, [1] server, [2] user, [3] password, [4] database.
            var pola = Szyfrowanie.Deszyfrujv2(zapis).Split(';');
            Assert.Equal(new[] { "True", @"srv\NEXO", "sa", "tajne", "Nexo_Firma" }, pola.Select(p => p.Split('=')[1]));
            Assert.Equal("7|Szef|haslo", Szyfrowanie.Deszyfrujv2(PolaczenieNexo.Uzytkownik(7, "Szef", "haslo")));
        }

        [Fact]
        public void sSqlConn_JednoPolaczenieZBazaZsConnS_NowePoZmianie()
        {
            Settings.Default.sConnS = Szyfrowanie.Szyfrujv2(Sql.ToString());
            var polaczenie = Settings.Default.sSqlConn;
            Assert.Equal("Nexo_Firma", polaczenie.Database);
            Assert.Equal(@"srv\NEXO", polaczenie.DataSource);
            Assert.Same(polaczenie, Settings.Default.sSqlConn);

            Settings.Default.sConnS = Szyfrowanie.Szyfrujv2(new PolaczenieNexo { Serwer = "srv2", User = "", Haslo = "", Baza = "Nexo_Inna" }.ToString());
            var windows = new System.Data.SqlClient.SqlConnectionStringBuilder(Settings.Default.sSqlConn.ConnectionString);
            Assert.Equal("Nexo_Inna", windows.InitialCatalog);
            Assert.True(windows.IntegratedSecurity);
        }
    }
}
