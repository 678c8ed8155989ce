/*
 * Checks that the library sets a custom flag or a document category on a document found by its id
 * and document kind. A call returns true when the document, the flag or category and the kind all
 * match, and false otherwise. A call that returns false leaves the document without a flag or
 * category.
 */
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Flagi;
using InsERT.Moria.ModelDanych;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Flags and categories on documents.</summary>
    public class FlagiKategorieTests
    {
        [Fact]
        public void UstawiaFlageIKategorieDokumentu()
        {
            Nexo.Start();
            var flaga = Nexo.Dodaj(Nexo.M<IFlagiWlasne>().Utworz(), f => f.Opis = "Pilne");
            var kategoria = Nexo.Dodaj(Nexo.M<IKategorieDokumentow>().Utworz(), k => k.Nazwa = "Allegro");
            var zk = Nexo.Dokument(Nexo.ZK(Nexo.Towar("A", "Ala")));
            var kpz = Nexo.Dodaj(Nexo.M<IKorektyPrzyjecZewnetrznych>().Utworz(), k => { });

            // The optional text "Na jutro" ends up as the flag's own Opis, so it changes the flag
            // for every document that shows it.
            Assert.True(NexoHelperClass.UstawFlageDoDokumentu(zk.Id, flaga.Id, TypDokumentuNexo.DokumentZK, "Na jutro"));
            Assert.Same(flaga, zk.FlagaWlasna);
            Assert.Equal("Na jutro", flaga.Opis);
            // The KPZ kind works as well, and the text argument can be left out.
            Assert.True(NexoHelperClass.UstawFlageDoDokumentu(kpz.Id, flaga.Id, TypDokumentuNexo.DokumentKPZ));
            Assert.Same(flaga, kpz.FlagaWlasna);
            Assert.True(NexoHelperClass.UstawKategorieDoDokumentu(zk.Id, TypDokumentuNexo.DokumentZK, kategoria.Id));
            Assert.Same(kategoria, zk.KategoriaDokumentu);
        }

        [Fact]
        public void BrakDokumentuFlagiKategoriiLubInnyTypDajeFalse()
        {
            Nexo.Start();
            var flaga = Nexo.Dodaj(Nexo.M<IFlagiWlasne>().Utworz(), f => f.Opis = "Pilne");
            var kategoria = Nexo.Dodaj(Nexo.M<IKategorieDokumentow>().Utworz(), k => k.Nazwa = "Allegro");
            var zk = Nexo.Dokument(Nexo.ZK(Nexo.Towar("A", "Ala")));

            Assert.False(NexoHelperClass.UstawFlageDoDokumentu(-1, flaga.Id, TypDokumentuNexo.DokumentZK));
            Assert.False(NexoHelperClass.UstawFlageDoDokumentu(zk.Id, -1, TypDokumentuNexo.DokumentZK));
            // The ZK's id given with the KPZ kind is a mismatch, so the call returns false.
            Assert.False(NexoHelperClass.UstawFlageDoDokumentu(zk.Id, flaga.Id, TypDokumentuNexo.DokumentKPZ));
            Assert.False(NexoHelperClass.UstawKategorieDoDokumentu(zk.Id, TypDokumentuNexo.DokumentZK, -1));
            // The sales-document form refuses a customer order.
            Assert.False(NexoHelperClass.UstawKategorieDoDokumentuSprzedazy(zk.Id, kategoria.Id));
            // None of the false calls above left a flag or a category behind.
            Assert.Null(zk.FlagaWlasna);
            Assert.Null(zk.KategoriaDokumentu);
        }
    }
}
