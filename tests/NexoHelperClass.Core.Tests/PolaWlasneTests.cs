/*
 * Checks advanced custom fields on sales documents. Fields are defined on the DokumentDS entity
 * type, and an invoice is realised from a new customer order to carry them. Values are set through
 * the library by field name and document kind, then read back as strings through the library as
 * well. For dictionary fields the value is given by its name and stored as the matching key or id.
 * A field name not found, a value missing from the dictionary or a kind that does not match the
 * document gives false.
 */
using System;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using InsERT.Moria.Waluty;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Advanced custom fields on documents.</summary>
    public class PolaWlasneTests
    {
        static void Pole(string nazwa, Action<ZaawansowanePoleWlasne> ustaw)
        {
            // Every field made here belongs to DokumentDS. The caller's action sets its type or
            // dictionary before the save.
            Nexo.Dodaj(Nexo.M<IZaawansowanePolaWlasne>().Utworz(), p => { p.TypEncji = typeof(DokumentDS); p.Nazwa = nazwa; ustaw(p); });
        }

        /// <summary>An invoice (FS) realised from a customer order.</summary>
        static int Faktura()
        {
            string error;
            // The invoice comes from a one-product order made by the library, and its id is
            // returned.
            return NexoHelperClass.ZrealizujZKJako_RetID(Nexo.ZK(Nexo.Towar("A", "Ala")), ZrealizujJako.FS, out error);
        }

        [Fact]
        public void UstawiaICzytaPolaWlasneDokumentu()
        {
            Nexo.Start();
            Pole("Uwagi", p => p.Typ = TypSkalarnyZaawansowanegoPolaWlasnego.Tekst);
            Pole("Paczki", p => p.Typ = TypSkalarnyZaawansowanegoPolaWlasnego.LiczbaCalkowita);
            int fs = Faktura();
            string blad;

            // The loaded invoice is cast to DokumentDS so that an accessor for its fields can be
            // built.
            Assert.NotNull(NexoHelperClass.AccessorPolWlasnychDokumentDS((DokumentDS)Nexo.Dokument(fs), out blad));
            // The name list starts with "Brak" and then gives the fields in the order they were
            // created.
            Assert.Equal(new[] { "Brak", "Uwagi", "Paczki" }, NexoHelperClass.NazwyZaawansowanychPolWlasnychDokumenty(TypDokumentuNexo.DokumentDS));
            Assert.True(NexoHelperClass.UstawZaawansowanePoleWlasneDokumenty(fs, "Uwagi", "ostrożnie", TypDokumentuNexo.DokumentDS));
            // The integer field takes the text "3" and reads it back as "3".
            Assert.True(NexoHelperClass.UstawZaawansowanePoleWlasneDokumenty(fs, "Paczki", "3", TypDokumentuNexo.DokumentDS));
            Assert.Equal("ostrożnie", NexoHelperClass.Dokument_PobierzPW(fs, "FS", "Uwagi"));
            // The kind given must be the document's own: the invoice is no receipt (PA).
            Assert.Equal("", NexoHelperClass.Dokument_PobierzPW(fs, "PA", "Uwagi"));
            Assert.False(NexoHelperClass.Dokument_UstawPW(fs, "PA", "Uwagi", "pilne"));
            Assert.True(NexoHelperClass.Dokument_UstawPW(fs, "FS", "Uwagi", "pilne"));
            // This overload takes the Sfera handle explicitly and reads the same value.
            Assert.Equal("pilne", NexoHelperClass.Dokument_PobierzPW(NexoHelperClass.Sfera, fs, "FS", "Uwagi"));
            Assert.Equal("3", NexoHelperClass.Dokument_PobierzPW(fs, "FS", "Paczki"));
        }

        [Fact]
        public void PolaSlownikoweSzukajaWartosciPoNazwie()
        {
            Nexo.Start();
            var euro = Nexo.Dodaj(Nexo.M<IWaluty>().Utworz(), w => { w.Symbol = "EUR"; w.Nazwa = "Euro"; });
            var mag = Nexo.Magazyn("MAG");
            // Both fields take their values from a system dictionary chosen by entity type:
            // currencies and warehouses.
            Pole("Waluta", p => { p.RodzajSlownika = RodzajSlownikowegoZrodlaDanych.SlownikSystemowy; p.ZrodloSlownika = typeof(Waluta); });
            Pole("Magazyn", p => { p.RodzajSlownika = RodzajSlownikowegoZrodlaDanych.SlownikSystemowy; p.ZrodloSlownika = typeof(Magazyn); });
            Pole("Kolor", p =>
            {
                p.RodzajSlownika = RodzajSlownikowegoZrodlaDanych.WlasnySlownikSystemowy;
                // The own dictionary holds a single element, key 7 named "Zielony".
                p.Elementy.Add(new ElementSlownikowegoZrodlaDanych<int> { Klucz = 7, Wartosc = "Zielony" });
            });
            int fs = Faktura();

            // Values are matched by name, ignoring case: "Euro" matches the currency's Nazwa,
            // "mag" matches "MAG" and "zielony" matches "Zielony".
            Assert.True(NexoHelperClass.UstawZaawansowanePoleWlasneDokumenty(fs, "Waluta", "Euro", TypDokumentuNexo.DokumentDS));
            Assert.True(NexoHelperClass.UstawZaawansowanePoleWlasneDokumenty(fs, "Magazyn", "mag", TypDokumentuNexo.DokumentDS));
            Assert.True(NexoHelperClass.UstawZaawansowanePoleWlasneDokumenty(fs, "Kolor", "zielony", TypDokumentuNexo.DokumentDS));
            // What is stored is the id or key, read back as text, so "zielony" comes back as "7".
            Assert.Equal(euro.Id.ToString(), NexoHelperClass.Dokument_PobierzPW(fs, "FS", "Waluta"));
            Assert.Equal(mag.Id.ToString(), NexoHelperClass.Dokument_PobierzPW(fs, "FS", "Magazyn"));
            Assert.Equal("7", NexoHelperClass.Dokument_PobierzPW(fs, "FS", "Kolor"));

            // "Funt" is in no dictionary, so the call returns false.
            Assert.False(NexoHelperClass.UstawZaawansowanePoleWlasneDokumenty(fs, "Waluta", "Funt", TypDokumentuNexo.DokumentDS));
            // "Brak" appears first in the name list but is not a field that can be set.
            Assert.False(NexoHelperClass.UstawZaawansowanePoleWlasneDokumenty(fs, "Brak", "x", TypDokumentuNexo.DokumentDS));
            // The invoice given with the WZ kind is a mismatch.
            Assert.False(NexoHelperClass.UstawZaawansowanePoleWlasneDokumenty(fs, "Waluta", "Euro", TypDokumentuNexo.DokumentWZ));
        }
    }
}
