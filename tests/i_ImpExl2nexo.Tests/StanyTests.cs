/*
 * Checks that a stock import profile, its column mapping and its search options, comes back intact
 * after serializing to JSON and reading back, which is how the profile is saved and loaded.
 */
using i_ImpExl2nexo.ModelsStany;
using Newtonsoft.Json;
using Xunit;

namespace i_ImpExl2nexo.Tests
{
    public class StanyTests
    {
        [Fact]
        public void Profil_ZapisanyJakoJson_WracaZMapowaniemIParametrami()
        {
            // ZapiszProfil zapisuje JsonConvert.SerializeObject(profil), WczytajProfil czyta go przez Profil(json).
            var profil = new ProfilClassStany
            {
                UstawieniaMapowania = new PropertyClassStany { WyszukiwaniePo = "EAN", Magazyn = "Mag", Stan = "Ilość", KodDostawy = "Partia", TerminWaznosci = "Ważne do" },
                Parametry = new ParametryClassStany { WyszykujPoPodstawowymKodzieKreskowym = true, NieZnalezioneDodawajJakoUj = true, SciezkaDoPliku = @"C:\dane\stany.xlsx" }
            };

            // Newtonsoft's default settings are used on both sides, as when the profile is saved
            // and loaded.
            var wczytany = JsonConvert.DeserializeObject<ProfilClassStany>(JsonConvert.SerializeObject(profil));

            var m = wczytany.UstawieniaMapowania;
            // Symbol was never mapped, so it must come back null. The other five column names must
            // match exactly, Polish letters included.
            Assert.Equal(new[] { "EAN", "Mag", "Ilość", "Partia", "Ważne do", null }, new[] { m.WyszukiwaniePo, m.Magazyn, m.Stan, m.KodDostawy, m.TerminWaznosci, m.Symbol });
            Assert.True(wczytany.Parametry.WyszykujPoPodstawowymKodzieKreskowym && wczytany.Parametry.NieZnalezioneDodawajJakoUj);
            // WyszukajPoSymbolu is never set, so it must still be false after the round trip while
            // the two options that were set stay true.
            Assert.False(wczytany.Parametry.WyszukajPoSymbolu);
            Assert.Equal(@"C:\dane\stany.xlsx", wczytany.Parametry.SciezkaDoPliku);
        }
    }
}
