/*
 * Checks splitting a document line into delivery batches named by codes, with the line chosen by
 * its id or by its position. A receipt line is rebuilt with one batch of 1 for each code given. An
 * issue line or an order line picks among the deliveries that earlier receipts brought in. With
 * the flag set to true, the document also gets a default status. A missing line, an unknown code
 * or a kind that does not match gives false and leaves the document as it was.
 */
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Splitting a document line into delivery batches.</summary>
    public class RozbicieTests
    {
        static string Dostawy(PozycjaDokumentu pozycja)
        {
            // Renders a line's batches as "code=quantity" joined by commas, for example
            // "D1=1,D2=1".
            return string.Join(",", pozycja.Dostawy.Select(d => d.KodDostawy + "=" + d.Ilosc));
        }

        [Fact]
        public void RozbijaPrzyjeciePoPozycjiAWydaniePoLP()
        {
            Nexo.Start();
            var towar = Nexo.Towar("A", "Ala");
            var pz = Nexo.PZ(Nexo.ZD(Nexo.Magazyn("MAG"), towar));
            var wz = Nexo.WZ(towar);

            // Receipt side: one batch of 1 per code, in place of the proposed one.
            Assert.True(NexoHelperClass.RozbiciePozycji(pz.Id, pz.Pozycje.Single().Id, new List<string> { "D1", "D2" }, true, TypDokumentuNexo.DokumentPZ));
            Assert.Equal("D1=1,D2=1", Dostawy(pz.Pozycje.Single()));
            // Two codes give two batches of 1, so the line's quantity falls from the ordered 5 to
            // 2.
            Assert.Equal(2m, pz.Pozycje.Single().Ilosc);
            // With the flag true, the receipt also gets the received-goods status.
            Assert.Same(Nexo.M<IStatusyDokumentow>().DaneDomyslne.Przychod_PrzyjetyTowar, pz.StatusDokumentu);

            // Issue side: chooses among the deliveries the receipts brought in.
            Assert.True(NexoHelperClass.RozbiciePozycji_LP(wz.Id, 1, new List<string> { "D2" }, false, TypDokumentuNexo.DokumentWZ));
            Assert.Equal("D2=1", Dostawy(wz.Pozycje.Single()));
        }

        [Fact]
        public void RozbijaZamowienieOdKlientaPoKodachDostaw()
        {
            Nexo.Start();
            var towar = Nexo.Towar("A", "Ala");
            var pz = Nexo.PZ(Nexo.ZD(Nexo.Magazyn("MAG"), towar));
            // The receipt is split into three deliveries so the order has codes to choose from.
            NexoHelperClass.RozbiciePozycji(pz.Id, pz.Pozycje.Single().Id, new List<string> { "D1", "D2", "D3" }, false, TypDokumentuNexo.DokumentPZ);
            var zk = Nexo.Dokument(Nexo.ZK(towar));

            // An order is issue-side: the listed code's delivery, with the issued status.
            Assert.True(NexoHelperClass.RozbiciePozycji(zk.Id, zk.Pozycje.Single().Id, new List<string> { "D2" }, true, TypDokumentuNexo.DokumentZK));
            Assert.Equal("D2=1", Dostawy(zk.Pozycje.Single()));
            Assert.Same(Nexo.M<IStatusyDokumentow>().DaneDomyslne.Rozchod_WydanyTowar, zk.StatusDokumentu);

            // Split again by LP: the delivery chosen before is cleared, the status set again.
            zk.StatusDokumentu = null;
            Assert.True(NexoHelperClass.RozbiciePozycji_LP(zk.Id, 1, new List<string> { "D3" }, true, TypDokumentuNexo.DokumentZK));
            Assert.Equal("D3=1", Dostawy(zk.Pozycje.Single()));
            Assert.Same(Nexo.M<IStatusyDokumentow>().DaneDomyslne.Rozchod_WydanyTowar, zk.StatusDokumentu);
        }

        [Fact]
        public void BrakPozycjiLubDostawyDajeFalseBezZmian()
        {
            Nexo.Start();
            var towar = Nexo.Towar("A", "Ala");
            var pz = Nexo.PZ(Nexo.ZD(Nexo.Magazyn("MAG"), towar));
            var wz = Nexo.WZ(towar);

            // Position 7 is not on the receipt, so the call returns false.
            Assert.False(NexoHelperClass.RozbiciePozycji_LP(pz.Id, 7, new List<string> { "D1" }, false, TypDokumentuNexo.DokumentPZ));
            // No receipt brought in a "D9", so the issue cannot take it.
            Assert.False(NexoHelperClass.RozbiciePozycji(wz.Id, wz.Pozycje.Single().Id, new List<string> { "D9" }, false, TypDokumentuNexo.DokumentWZ));
            // The receipt given with the RW kind is a mismatch.
            Assert.False(NexoHelperClass.RozbiciePozycji(pz.Id, pz.Pozycje.Single().Id, new List<string> { "D1" }, false, TypDokumentuNexo.DokumentRW));
            // The false calls changed nothing: the issue has no batches and the receipt line still
            // holds 5.
            Assert.Empty(wz.Pozycje.Single().Dostawy);
            Assert.Equal(5m, pz.Pozycje.Single().Ilosc);
        }
    }
}
