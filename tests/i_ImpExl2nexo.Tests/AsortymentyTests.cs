/*
 * Covers the product import's model classes without its WPF windows. The import options are read
 * from application settings into a parameters object, and a mapping profile is checked to survive
 * a JSON round trip. Reflection over the mapping class checks that its nested objects print as
 * empty text and that the column aliases built from its properties are unique.
 */
using System.Collections.Generic;
using System.Linq;
using i_ImpExl2nexo.Models.ModelsAsortymenty;
using i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty;
using i_ImpExl2Nexo.Properties;
using Newtonsoft.Json;
using Xunit;

namespace i_ImpExl2nexo.Tests
{
    /// <summary>
    /// The plain classes of the product import. OperacjeNexoAsortymenty reads its options from a
    /// static of the mapping window (a RadWindow), so it does not load under Mono.
    /// </summary>
    public class AsortymentyTests
    {
        [Fact]
        public void DajParametry_CzytaOpcjeTakJakZapisujeJeOknoMapowania()
        {
            // The window keeps three options under other names (AktualizacjaUsun..., WyszykujPoSymbolu).
            Settings.Default.SciezkaDoPliku = @"C:\dane\towary.xlsx";
            Settings.Default.AktualizacjaUsunCechy = true;
            Settings.Default.AktualizacjaUsunZdjecia = false;
            Settings.Default.AktualizacjaUsunDostawce = true;
            Settings.Default.AktualizacjaUsunProducenta = false;
            Settings.Default.AktualizacjaUsunOdbiorce = true;
            Settings.Default.DodawajNowaJM = true;
            Settings.Default.WyszykujPoSymbolu = false;
            Settings.Default.WyszykujPoKodzieKreskowym = true;

            // DajParametry copies the values set on the static Settings.Default just above into a
            // new parameters object. Settings.Default is process-wide, so tests that read it later
            // see these values.
            var p = ParametryClassAsortymenty.DajParametry();

            Assert.Equal(@"C:\dane\towary.xlsx", p.SciezkaDoPliku);
            // The expected booleans follow the order of the settings above. For example,
            // AktualizacjaUsunCechy = true gives AktualizacjaCechy true, and WyszykujPoSymbolu =
            // false gives WyszukajPoSymbolu false.
            Assert.Equal(new[] { true, false, true, false, true, true, false, true },
                new[] { p.AktualizacjaCechy, p.AktualizacjaZdjecia, p.AktualizacjaDostawcy, p.AktualizacjaUsunProducenta, p.AktualizacjaUsunOdbiorce, p.DodawajNowaJM, p.WyszukajPoSymbolu, p.WyszykujPoKodzieKreskowym });
        }

        [Fact]
        public void Profil_ZJsonWracaZMapowaniemCennikamiIPolamiWlasnymi()
        {
            // Built as ZapiszProfil_Click builds it, read back as Profil(json) reads it.
            var profil = new ProfilClassAsortymenty
            {
                UstawieniaMapowania = new PropertyClassAsortymenty { Symbol = "Kod", PodstawowaJednostka = new PodstawowaJM { PodstawowaJMSymbol = "JM" }, Dostawca = new DostawcaClass { Dostawca = "Hurtownia" } },
                Parametry = new ParametryClassAsortymenty { WyszykujPoKodzieKreskowym = true, SciezkaDoPliku = "towary.xlsx" },
                SlownikCen = new Dictionary<string, CennikObject> { { "Cennik_hurtowy", new CennikObject { CenaNetto = "Netto hurt" } } },
                SlownikPW = new Dictionary<string, PWObject> { { "Kolor_bazowy", new PWObject { Wartosc = "Kolor" } } }
            };

            // The round trip uses Newtonsoft's default settings. A property that these settings
            // cannot write back would come back empty, and one of the asserts below would fail.
            var wczytany = JsonConvert.DeserializeObject<ProfilClassAsortymenty>(JsonConvert.SerializeObject(profil));

            Assert.Equal("Kod", wczytany.UstawieniaMapowania.Symbol);
            Assert.Equal("JM", wczytany.UstawieniaMapowania.PodstawowaJednostka.PodstawowaJMSymbol);
            Assert.Equal("Hurtownia", wczytany.UstawieniaMapowania.Dostawca.Dostawca);
            Assert.True(wczytany.Parametry.WyszykujPoKodzieKreskowym);
            // Dictionary keys become JSON object names and are read back as keys, so the price
            // list and the custom field can be looked up by the names they were stored under.
            Assert.Equal("Netto hurt", wczytany.SlownikCen["Cennik_hurtowy"].CenaNetto);
            Assert.Equal("Kolor", wczytany.SlownikPW["Kolor_bazowy"].Wartosc);
        }

        [Fact]
        public void Mapowanie_ZagniezdzoneDajaPustyTekst_AliasyKolumnSieNiePowtarzaja()
        {
            // WyciaganieDanychWgMapingu writes "[value] as [Name]" for every property, skipping "[]",
            // and ZapiszKartoteke reads the row by those names.
            var m = new PropertyClassAsortymenty { DostawcaPodstawowy = new DostawcaPodstawowyClass(), Dostawca = new DostawcaClass(), Producent = new ProducentClass(), Odbiorca = new OdbiorcaClass(), PodstawowaJednostka = new PodstawowaJM(), DodatkowaJednostka = new DodatkowaJM() };
            // GetProperties returns the public instance properties, which are the ones the mapping
            // query is built from.
            var wlasciwosci = typeof(PropertyClassAsortymenty).GetProperties();
            // Every property that is not a string is treated as a nested mapping object whose own
            // properties supply further columns.
            var zagniezdzone = wlasciwosci.Where(p => p.PropertyType != typeof(string)).ToList();

            // Six matches the six nested objects filled in on m. Adding a non-string property to
            // the mapping class changes this count.
            Assert.Equal(6, zagniezdzone.Count);
            // m fills every nested object, so "[]" here means each one's ToString returns empty
            // text. An object left with the default ToString would print its type name inside the
            // brackets and fail.
            Assert.All(zagniezdzone, p => Assert.Equal("[]", string.Format("[{0}]", p.GetValue(m, null))));

            // Top-level Dostawca is nested and so is dropped, which leaves only
            // DostawcaClass.Dostawca to contribute the alias "Dostawca". Two properties with the
            // same name anywhere in this list would give the query a duplicate column alias.
            var aliasy = wlasciwosci.Except(zagniezdzone).Concat(zagniezdzone.SelectMany(p => p.PropertyType.GetProperties())).Select(p => p.Name).ToList();
            Assert.Equal(aliasy.Count, aliasy.Distinct().Count());
        }
    }
}
