/*
 * Checks the library's client search on a new database. Clients are found by symbol, name, NIP, EU
 * NIP, PESEL and REGON, or by an advanced custom field named as a string. A form that takes a NIP
 * together with a short name settles ties. A search that finds nothing returns null. An empty NIP,
 * or two clients sharing a NIP without a name to tell them apart, raises a SystemException. A
 * second test covers the own-company lookup, the NIP check and the search for a person by name and
 * address.
 */
using System;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Client search.</summary>
    public class KlienciTests
    {
        [Fact]
        public void SzukaKontrahentaPoKazdymKluczu()
        {
            Nexo.Start();
            var acme = Nexo.Dodaj(Nexo.M<IPodmioty>().UtworzFirme(), p =>
            {
                // The NIP and the EU NIP share the same digits. The EU NIP has a country prefix in
                // front.
                p.Symbol = "ACME"; p.NazwaSkrocona = "Acme"; p.NIP = "1234563218"; p.NIPUE = "PL1234563218";
                p.Firma.Nazwa = "Acme Sp. z o.o."; p.Firma.REGON = "123456785";
            });
            // Jan is made as a company but carries a person with a PESEL, which the PESEL search
            // finds.
            var jan = Nexo.Dodaj(Nexo.M<IPodmioty>().UtworzFirme(), p => { p.Symbol = "JAN"; p.NazwaSkrocona = "Jan"; p.Osoba = new Osoba { Imie = "Jan", Nazwisko = "Nowak", PESEL = "80010112345" }; });
            // The field "Kod" is defined for Podmiot, so the string form of the search can take
            // "Kod" as its key.
            Nexo.Dodaj(Nexo.M<IZaawansowanePolaWlasne>().Utworz(), p => { p.TypEncji = typeof(Podmiot); p.Nazwa = "Kod"; });
            NexoHelperClass.AccessorPolWlasnychPodmiot(acme).UstawWartoscTypuTekst("Kod", "K-1");
            NexoHelperClass.AccessorPolWlasnychPodmiot(jan).UstawWartoscTypuTekst("Kod", "K-2");
            // A third client has no "Kod", so the field search must pass over a client with no
            // value.
            Nexo.Firma("BEZ", "Bez kodu");

            Assert.Same(acme, NexoHelperClass.Kontrahent_Szukaj("ACME", NexoRozpoznajKontrahentaPo.Symbol));
            Assert.Same(acme, NexoHelperClass.Kontrahent_Szukaj("Acme Sp. z o.o.", NexoRozpoznajKontrahentaPo.Nazwa));
            // A NIP with dashes matches the stored "1234563218", so the separators are ignored.
            Assert.Same(acme, NexoHelperClass.Kontrahent_Szukaj("123-456-32-18", NexoRozpoznajKontrahentaPo.NIP));
            Assert.Same(acme, NexoHelperClass.Kontrahent_Szukaj("PL1234563218", NexoRozpoznajKontrahentaPo.NIPUE));
            Assert.Same(jan, NexoHelperClass.Kontrahent_Szukaj("80010112345", NexoRozpoznajKontrahentaPo.Pesel));
            // The string key "REGON" and the lowercase key "nazwa" are accepted. "Acme" matches
            // the short name, not the full company name.
            Assert.Same(acme, NexoHelperClass.Kontrahent_Szukaj("123456785", "REGON"));
            Assert.Same(acme, NexoHelperClass.Kontrahent_Szukaj("Acme", "nazwa"));
            Assert.Same(jan, NexoHelperClass.Kontrahent_Szukaj("K-2", "Kod"));
            // No client holds "K-3", so the result is null.
            Assert.Null(NexoHelperClass.Kontrahent_Szukaj("K-3", "Kod"));
            Assert.Same(jan, NexoHelperClass.Kontrahent_Szukaj("K-2", "Kod", true));
            // The single-value form finds Jan by "jan" in lowercase and, at the next step, Acme by
            // its NIP.
            Assert.Same(jan, NexoHelperClass.Kontrahent_Szukaj("jan"));
            Assert.Same(acme, NexoHelperClass.Kontrahent_Szukaj("1234563218"));
            Assert.Null(NexoHelperClass.Kontrahent_Szukaj("BRAK", NexoRozpoznajKontrahentaPo.Symbol));
            // An empty NIP raises SystemException rather than giving null.
            Assert.Throws<SystemException>(() => NexoHelperClass.Kontrahent_Szukaj("", NexoRozpoznajKontrahentaPo.NIP));
        }

        [Fact]
        public void WieluKontrahentowZJednymNIPRzucaLubWybieraPoNazwie()
        {
            Nexo.Start();
            Nexo.Firma("A1", "Acme Kraków", "1234563218");
            var wawa = Nexo.Firma("A2", "Acme Warszawa", "1234563218");

            // Two clients share the NIP, so the search throws instead of choosing one.
            Assert.Throws<SystemException>(() => NexoHelperClass.Kontrahent_Szukaj("1234563218", NexoRozpoznajKontrahentaPo.NIP));
            // The short name breaks the tie: "Acme Warszawa" matches only the second client.
            Assert.Same(wawa, NexoHelperClass.Kontrahent_Szukaj("1234563218", "Acme Warszawa", NexoRozpoznajKontrahentaPo.NIP_I_Nazwa_Skrocona));
            // "Acme" is only the start of both names, so no client matches and the result is null.
            Assert.Null(NexoHelperClass.Kontrahent_Szukaj("1234563218", "Acme", NexoRozpoznajKontrahentaPo.NIP_I_Nazwa_Skrocona));
            // The two-value form with Symbol as the key finds nothing.
            Assert.Null(NexoHelperClass.Kontrahent_Szukaj("1234563218", "Acme", NexoRozpoznajKontrahentaPo.Symbol));
        }

        [Fact]
        public void MojaFirmaNIPIOsoba()
        {
            Nexo.Start();
            var moja = Nexo.Dodaj(Nexo.M<IPodmioty>().UtworzFirme(), p => { p.Symbol = "MOJA"; p.NIP = "1111111111"; p.MojaFirma = true; });
            Nexo.Firma("OBCA", "Obca", "2222222222");
            var ola = Nexo.Dodaj(Nexo.M<IPodmioty>().UtworzFirme(), p =>
            {
                p.Symbol = "OLA"; p.Osoba = new Osoba { Imie = "Ola", Nazwisko = "Kot" };
                p.AdresPodstawowy.LiniaCalosc = "ul. Polna 1, 00-001 Warszawa";
            });

            Assert.Same(moja, NexoHelperClass.DajMojaFirma("MOJA"));
            // The NIP stored on the own company passes. The NIP of another client and an unknown
            // NIP both fail.
            Assert.True(NexoHelperClass.CzyNIPPoprawny("1111111111"));
            Assert.False(NexoHelperClass.CzyNIPPoprawny("2222222222"));
            Assert.False(NexoHelperClass.CzyNIPPoprawny("3333333333"));
            // A person is found by first name, last name, a street fragment and a town, and a
            // wrong town gives null.
            Assert.Same(ola, NexoHelperClass.Osoba_Szukaj("Ola", "Kot", "Polna", "Warszawa"));
            Assert.Null(NexoHelperClass.Osoba_Szukaj("Ola", "Kot", "Polna", "Kraków"));
        }
    }
}
