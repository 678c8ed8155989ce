/*
 * Checks product features, groups, simple custom fields and price levels through the library, each
 * test on a new database. A feature or group is created by name on first use and found by that
 * name afterwards, and its returned id then drives the lookup of the products that carry it.
 * Simple custom fields are addressed by a number and a text value, and an optional id list narrows
 * any lookup. A failed product save returns -1 and adds a line to the product error text only.
 */
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.CennikiICeny;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Product features, groups, simple custom fields and price levels.</summary>
    public class CechyGrupyTests
    {
        [Fact]
        public void DodajeCechyIGrupyIZnajdujeIchTowary()
        {
            Nexo.Start();
            var a = Nexo.Towar("A", "Ala");
            var b = Nexo.Towar("B", "Bela");

            int cecha = NexoHelperClass.Towary_DodajCeche(a.Id, "Eko");
            // The second call finds "Eko" by name and returns the same id, so no second feature is
            // made.
            Assert.Equal(cecha, NexoHelperClass.Towary_DodajCeche(b.Id, "Eko")); // found by name, not created again
            int grupa = NexoHelperClass.Towary_DodajGrupe(b.Id, "Narzędzia");

            Assert.Equal("Eko", NexoHelperClass.Towary_PobierzNazwyCech().Single(c => c.ID == cecha).Nazwa);
            Assert.Equal("Narzędzia", NexoHelperClass.Towary_PobierzNazwyGrup().Single(g => g.ID == grupa).Nazwa);
            // The arrays are compared as sequences, so the products must come back in the order a
            // then b.
            Assert.Equal(new[] { a.Id, b.Id }, NexoHelperClass.Towary_PobierzTowaryZCecha(cecha));
            // The optional list keeps only the ids given, here b.
            Assert.Equal(new[] { b.Id }, NexoHelperClass.Towary_PobierzTowaryZCecha(cecha, new List<int> { b.Id }));
            Assert.Equal(new[] { b.Id }, NexoHelperClass.Towary_PobierzTowaryZGrupa(grupa));
            // A group id that matches nothing yields an empty list, not an exception.
            Assert.Empty(NexoHelperClass.Towary_PobierzTowaryZGrupa(-1));
            // An unknown product id gives -1 for both features and groups.
            Assert.Equal(-1, NexoHelperClass.Towary_DodajCeche(-1, "Eko"));
            Assert.Equal(-1, NexoHelperClass.Towary_DodajGrupe(-1, "Narzędzia"));
        }

        [Fact]
        public void ProstePolaWlasneTowarow()
        {
            Nexo.Start();
            // The simple field "Producent" is defined on Asortyment before any product exists.
            Nexo.Dodaj(Nexo.M<IPolaWlasne>().Utworz(), p => { p.TypEncji = typeof(Asortyment); p.NazwaPola = "Producent"; });
            var a = Nexo.Towar("A", "Ala");
            var b = Nexo.Towar("B", "Bela");
            var c = Nexo.Towar("C", "Cela");

            Assert.Equal(new[] { "Producent" }, NexoHelperClass.Towary_PobierzNazwyPW());
            // On success the call returns the field number it was given, 3.
            Assert.Equal(3, NexoHelperClass.Towary_DodajWartoscPwTowaru(a.Id, 3, "Acme"));
            NexoHelperClass.Towary_DodajWartoscPwTowaru(b.Id, 3, "Acme");
            NexoHelperClass.Towary_DodajWartoscPwTowaru(c.Id, 3, "Best");

            // The two products set to "Acme" give only one "Acme", so each value appears once,
            // followed by "Best".
            Assert.Equal(new[] { "Acme", "Best" }, NexoHelperClass.Towary_PobierzWszystkieWartosciDlaPW(3).Select(w => w.Nazwa));
            // A field number with no values set gives an empty list.
            Assert.Empty(NexoHelperClass.Towary_PobierzWszystkieWartosciDlaPW(9));
            Assert.Equal(new[] { a.Id, b.Id }, NexoHelperClass.Towary_PobierzTowaryZPW(3, "Acme"));
            // The filter lists c and b, but c holds "Best", so only b is left.
            Assert.Equal(new[] { b.Id }, NexoHelperClass.Towary_PobierzTowaryZPW(3, "Acme", new List<int> { c.Id, b.Id }));
            Assert.Equal(-1, NexoHelperClass.Towary_DodajWartoscPwTowaru(-1, 3, "Acme"));
        }

        [Fact]
        public void BladZapisuTowaruTrafiaDoBledowProduktow()
        {
            Nexo.Start();
            var t = Nexo.Towar("T", "Taśma");
            t.Symbol = ""; // a stored product that no longer passes the save check
            // The error texts are cleared so the count below sees only this test's failures.
            NexoHelperClass.CzyscWarningiErrory();

            Assert.Equal(-1, NexoHelperClass.Towary_DodajWartoscPwTowaru(t.Id, 1, "x"));
            Assert.Equal(-1, NexoHelperClass.Towary_DodajCeche(t.Id, "Eko"));
            Assert.Equal(-1, NexoHelperClass.Towary_DodajGrupe(t.Id, "Narzędzia"));
            // Each of the three failed saves adds one line starting with "Symbol" to the product
            // errors, and the client error text stays empty.
            Assert.Equal(3, NexoHelperClass.errory_DodawaniaProduktow.Split('\n').Count(l => l.StartsWith("Symbol")));
            Assert.Equal("", NexoHelperClass.errory_DodawaniaKontrahentow);
        }

        [Fact]
        public void PoziomyCenoweToCennikiBazoweIEwidencyjna()
        {
            Nexo.Start();
            var detal = Nexo.Dodaj(Nexo.M<ICenniki>().Utworz(), c => { c.Tytul = "Detal"; c.Bazowy = true; });
            // "Promocja" is not a base price list, so it is left out of the levels.
            Nexo.Dodaj(Nexo.M<ICenniki>().Utworz(), c => c.Tytul = "Promocja");

            var poziomy = NexoHelperClass.Towary_PobierzNazwyCen();
            // Only the base list "Detal" is listed, followed by a fixed entry with id 999 and the
            // name "Ewidencyjna".
            Assert.Equal(new[] { detal.Id, 999 }, poziomy.Select(p => p.ID));
            Assert.Equal(new[] { "Detal", "Ewidencyjna" }, poziomy.Select(p => p.Nazwa));
        }
    }
}
