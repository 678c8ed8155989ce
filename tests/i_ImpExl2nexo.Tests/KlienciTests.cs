/*
 * Checks that a client import profile, with nested address and contact mappings, its search and
 * group options, the file path and a custom-field dictionary, comes back whole after being
 * serialized to JSON and read back.
 */
using i_ImpExl2nexo.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using Xunit;

namespace i_ImpExl2nexo.Tests
{
    /// <summary>
    /// The client import's mapping profile as ZapiszProfil_Click stores it and Profil reads it (the import
    /// and its windows need WPF and are not run here).
    /// </summary>
    public class KlienciTests
    {
        [Fact]
        public void Profil_ZapisanyJakoJson_WracaZMapowaniemUstawieniamiIPolamiWlasnymi()
        {
            // Adres and Kontakty are nested objects inside the mapping, so the round trip must
            // rebuild them as objects and not leave them null.
            var profil = new ProfilClassKlient
            {
                UstawieniaMapowania = new PropertyClassKlient { WyszukiwaniePo = "NIP", NIP = "NIP", Adres = new AdresKlient { Miasto = "Miejscowość" }, Kontakty = new KontaktyKlient { Rodzaj = "Rodzaj" } },
                Parametry = new ParametryClassKlient { WyszukujPoNIP = true, DodawanieGrup = true, SciezkaDoPliku = @"C:\dane\klienci.xlsx" },
                SlownikPW = new Dictionary<string, PWObjectKlient> { { "Numer_umowy", new PWObjectKlient { Wartosc = "Umowa" } } }
            };

            // The profile is serialized and deserialized with Newtonsoft's default settings, which
            // is how it is written to and read from storage.
            var wczytany = JsonConvert.DeserializeObject<ProfilClassKlient>(JsonConvert.SerializeObject(profil));

            Assert.Equal("NIP", wczytany.UstawieniaMapowania.WyszukiwaniePo);
            Assert.Equal("Miejscowość", wczytany.UstawieniaMapowania.Adres.Miasto);
            Assert.Equal("Rodzaj", wczytany.UstawieniaMapowania.Kontakty.Rodzaj);
            // WyszukajPoSymbolu is never set on the profile, so it must still read false after the
            // round trip while the two options that were set read true.
            Assert.True(wczytany.Parametry.WyszukujPoNIP && wczytany.Parametry.DodawanieGrup && !wczytany.Parametry.WyszukajPoSymbolu);
            Assert.Equal(@"C:\dane\klienci.xlsx", wczytany.Parametry.SciezkaDoPliku);
            // The custom-field entry is found again under its original key, Numer_umowy.
            Assert.Equal("Umowa", wczytany.SlownikPW["Numer_umowy"].Wartosc);
        }
    }
}
