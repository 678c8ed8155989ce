/*
 * Tests the parts of the settlement import that run without WPF. A mapping profile is checked to
 * survive a JSON round trip. The private static cell conversions are called through reflection
 * under pl-PL culture, with the current culture saved and restored around them.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using i_ImpExl2nexo.Models.ModelsRozrachunki;
using Newtonsoft.Json;
using Xunit;

namespace i_ImpExl2nexo.Tests
{
    /// <summary>
    /// Settlement import: what of it runs without WPF. ZapiszKartoteke reads the mapping window's
    /// static parameters, so it is not run here; its cell conversions are.
    /// </summary>
    public class RozrachunkiTests
    {
        [Fact]
        public void Profil_ZapisanyJakoJson_WczytujeSieZMapowaniemIKluczemWyszukiwania()
        {
            // Built as ZapiszProfil_Click builds it, read back as Profil(json) reads it.
            var profil = new ProfilClassRozrachunki
            {
                UstawieniaMapowania = new PropertyClassRozrachunki { Podmiot = "NIP kontrahenta", Kwota = "Wartość", KwotaVAT = "Kwota VAT" },
                Parametry = new ParametryClassRozrachunki { WyszukujPoNIP = true, SciezkaDoPliku = @"C:\Import\rozrachunki.xlsx" }
            };

            // The profile is written and read with Newtonsoft's default settings.
            var wczytany = JsonConvert.DeserializeObject<ProfilClassRozrachunki>(JsonConvert.SerializeObject(profil));

            Assert.Equal("NIP kontrahenta", wczytany.UstawieniaMapowania.Podmiot);
            Assert.Equal("Wartość", wczytany.UstawieniaMapowania.Kwota);
            Assert.Equal("Kwota VAT", wczytany.UstawieniaMapowania.KwotaVAT);
            // Waluta is never mapped, so it comes back null, which the import must accept as an
            // unmapped column.
            Assert.Null(wczytany.UstawieniaMapowania.Waluta);
            Assert.True(wczytany.Parametry.WyszukujPoNIP);
            Assert.False(wczytany.Parametry.WyszukajPoSymbolu);
            Assert.Equal(@"C:\Import\rozrachunki.xlsx", wczytany.Parametry.SciezkaDoPliku);
        }

        [Fact]
        public void ZapiszKartoteke_KomorkiArkusza_ZamienianeNaTakNieKwotyIDaty()
        {
            // The conversions read the thread culture, so the current one is saved here and
            // restored in finally to keep other tests on this thread unaffected.
            var kultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            try
            {
                // Padded, capitalised "Tak" and "1" both read as true. "nie" and null read as
                // false, so a null cell does not throw.
                Assert.True((bool)Wywolaj("ZamienStringNaBool", " Tak "));
                Assert.True((bool)Wywolaj("ZamienStringNaBool", "1"));
                Assert.False((bool)Wywolaj("ZamienStringNaBool", "nie"));
                // The null is wrapped in an array so that params passes one null argument rather
                // than a null argument array.
                Assert.False((bool)Wywolaj("ZamienStringNaBool", new object[] { null }));

                // The expected value shows "1 234.50", with a space and a dot, read as 1234.50
                // even though pl-PL uses a comma as its decimal separator.
                Assert.Equal(1234.50m, (decimal)Wywolaj("ZamienStringNaDecimal", "1 234.50"));
                // Text that is not a number gives 0 instead of throwing.
                Assert.Equal(0m, (decimal)Wywolaj("ZamienStringNaDecimal", "brak"));

                // A bad date gives the default date and replaces the row's log with the error.
                OperacjeNexoRozrachunki.linia = 7;
                // The array is passed as the argument array itself, because Invoke writes a
                // by-reference parameter back into it. That is how the changed log text becomes
                // visible in argumenty[1].
                var argumenty = new object[] { "31.02.2024", "Dodawanie: ", "ACME" };
                Assert.Equal(default(DateTime), (DateTime)Wywolaj("ZamienStringNaDateTime", argumenty));
                // 31 February does not exist, so the parse fails. The log becomes this exact text
                // with row 7, taken from linia, and the name passed in, spacing included.
                Assert.Equal("błędny format daty:  wiersz  7 ACME ", argumenty[1]);
                argumenty = new object[] { "15.03.2024", "Dodawanie: ", "ACME" };
                // A valid day-month-year date parses, and the log passed in is left untouched.
                Assert.Equal(new DateTime(2024, 3, 15), (DateTime)Wywolaj("ZamienStringNaDateTime", argumenty));
                Assert.Equal("Dodawanie: ", argumenty[1]);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultura;
            }
        }

        private static object Wywolaj(string metoda, params object[] argumenty)
        {
            // NonPublic | Static finds the private or internal static converters. If a name is
            // wrong, GetMethod returns null and Invoke fails with NullReferenceException.
            return typeof(OperacjeNexoRozrachunki).GetMethod(metoda, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, argumenty);
        }
    }
}
