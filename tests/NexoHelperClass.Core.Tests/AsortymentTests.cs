/*
 * Checks the library's product lookups: search by several keys, reading a name, reading a
 * warehouse stock and reading modification dates. Each test starts on a new database named with a
 * fresh Guid through Nexo.Start, so symbols such as "A" or "M1" never clash between tests.
 * Products go in through the SDK helpers in Nexo, and then the library is asked about them and
 * about ids, names or warehouses that match nothing. The asserts fix how a miss comes back: as
 * null, an empty string, -1, a 1900 date or a thrown Exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Product search and reading.</summary>
    public class AsortymentTests
    {
        [Fact]
        public void SzukaPoSymboluINazwieANiejednoznacznaNazwaDajeNull()
        {
            Nexo.Start();
            var mlotek = Nexo.Towar("M1", "Młotek");
            Nexo.Towar("S1", "Śruba");
            // A second product named "Śruba" makes a lookup by that name ambiguous.
            Nexo.Towar("S2", "Śruba");

            // Given only a value and no key, the search finds "M1" as a symbol.
            Assert.Equal(mlotek.Id, NexoHelperClass.Asortyment_Szukaj("M1").Id);
            Assert.Equal(mlotek.Id, NexoHelperClass.Asortyment_Szukaj("Młotek", NexoRozpoznajTowarPo.Nazwa).Id);
            // Two products match the name, so the search returns null and picks neither of them.
            Assert.Null(NexoHelperClass.Asortyment_Szukaj("Śruba", NexoRozpoznajTowarPo.Nazwa));
            Assert.Equal("Młotek", NexoHelperClass.Towar_PobierzNazwe(mlotek.Id));
            // An id that matches nothing reads as an empty name, with no exception.
            Assert.Equal("", NexoHelperClass.Towar_PobierzNazwe(-5));
        }

        [Fact]
        public void SzukaPoKodzieKreskowymSymboluDostawcyIPoluWlasnym()
        {
            Nexo.Start();
            // Each product needs a basic unit before it can carry a barcode, so the unit "szt" is
            // created first.
            var szt = Nexo.Dodaj(Nexo.M<IJednostkiMiar>().Utworz(), j => j.Symbol = "szt");
            var towary = new List<Asortyment>();
            foreach (var s in new[] { "A", "B" })
                using (var bo = Nexo.M<IAsortymenty>().Utworz())
                {
                    bo.Dane.Symbol = s;
                    // The codes come out as "590A" and "590B", and the supplier symbols at the
                    // next step as "D-A" and "D-B".
                    bo.JednostkiMiary.DodajPodstawowaJednostkeMiary(szt).PodstawowyKodKreskowy = new KodKreskowy { Kod = "590" + s };
                    bo.Dane.DaneAsortymentuDostawcyPodstawowego = new DaneAsortymentuDostawcy { Symbol = "D-" + s };
                    Assert.True(bo.Zapisz());
                    towary.Add(bo.Dane);
                }
            // The advanced field "Kolor" must be defined for Asortyment before a value can be set
            // on it. Only product B gets "czerwony".
            Nexo.Dodaj(Nexo.M<IZaawansowanePolaWlasne>().Utworz(), p => { p.TypEncji = typeof(Asortyment); p.Nazwa = "Kolor"; });
            NexoHelperClass.AccessorPolWlasnychAsortyment(towary[1]).UstawWartoscTypuTekst("Kolor", "czerwony");

            Assert.Equal(towary[1].Id, NexoHelperClass.Asortyment_Szukaj("590B", NexoRozpoznajTowarPo.KodKreskowy).Id);
            Assert.Equal(towary[0].Id, NexoHelperClass.Asortyment_Szukaj("D-A", NexoRozpoznajTowarPo.SymbolDostawcy).Id);
            // This form searches by the value of the named advanced custom field.
            Assert.Equal(towary[1].Id, NexoHelperClass.Asortyment_Szukaj("czerwony", "Kolor", true).Id);
            Assert.Null(NexoHelperClass.Asortyment_Szukaj("zielony", "Kolor", true));
            // An unknown field name gives null, not an exception.
            Assert.Null(NexoHelperClass.Asortyment_Szukaj("czerwony", "Rozmiar", true));
        }

        [Fact]
        public void StanWMagazynieUslugaIBrakMagazynu()
        {
            Nexo.Start();
            var mag = Nexo.Magazyn("MAG");
            var towar = Nexo.Towar("T1", "Taśma");
            var usluga = Nexo.Dodaj(Nexo.M<IAsortymenty>().Utworz(), a => { a.Symbol = "U1"; a.Nazwa = "Montaż"; a.Rodzaj = new RodzajAsortymentu { Usluga = true }; });
            string nazwa;
            // Before any receipt the stock is 0, not an error.
            Assert.Equal(0m, NexoHelperClass.Towar_PobierzStan(towar.Id, "MAG", out nazwa));

            // The supplier order holds five of the product, and the receipt made from it brings 5
            // into MAG.
            Nexo.PZ(Nexo.ZD(mag, towar));
            Assert.Equal(5m, NexoHelperClass.Towar_PobierzStan(towar.Id, "MAG", out nazwa));
            Assert.Equal("Taśma", nazwa);
            // A service has no stock, so -1 comes back in place of a quantity.
            Assert.Equal(-1m, NexoHelperClass.Towar_PobierzStan(usluga.Id, "MAG", out nazwa));
            // Assert.Throws needs exactly Exception, so an unknown warehouse symbol and an unknown
            // product id must raise that type and not a subclass.
            Assert.Throws<Exception>(() => NexoHelperClass.Towar_PobierzStan(towar.Id, "INNY", out nazwa));
            Assert.Throws<Exception>(() => NexoHelperClass.Towar_PobierzStan(-5, "MAG", out nazwa));
        }

        [Fact]
        public void NajnowszaDataModyfikacji()
        {
            Nexo.Start();
            // The window opens one second before the products are saved and closes right after, so
            // each date read must fall between these two times.
            var przed = DateTime.Now.AddSeconds(-1);
            var a = Nexo.Towar("A", "Ala");
            var b = Nexo.Towar("B", "Bela");
            var po = DateTime.Now;
            Thread.Sleep(20); // the fallback on an error is DateTime.Now, later than po

            Assert.InRange(NexoHelperClass.Towary_NajstarszaDataModyfikacji(new List<int> { a.Id, b.Id }), przed, po);
            // The single-id overload gives a date inside the same window.
            Assert.InRange(NexoHelperClass.Towary_NajstarszaDataModyfikacji(a.Id), przed, po);
            // An id that matches no product yields 1 January 1900.
            Assert.Equal(new DateTime(1900, 1, 1), NexoHelperClass.Towary_NajstarszaDataModyfikacji(new List<int> { 999 }));
        }
    }
}
