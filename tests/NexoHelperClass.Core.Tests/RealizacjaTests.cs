/*
 * Checks realising customer orders, supplier orders, issues and receipts into other kinds of
 * document through the library, in the form that returns the new id and in the form that returns a
 * bool. Sprawdz loads the new document and compares its symbol and its lines with the source.
 * SprawdzBool counts the documents of that kind before and after a call. The same source is
 * realised again and again, so the library must allow repeat realisation. A last test calls the
 * warehouse effect and checks the default status it leaves on a receipt and on an issue.
 */
using System;
using System.Linq;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using Xunit;
using static NexoHelperClass.Core.ZrealizujJako;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Realising documents and the warehouse effect.</summary>
    public class RealizacjaTests
    {
        /// <summary>Checks that the document of this id is of the kind asked for and holds the source's lines.</summary>
        static void Sprawdz(int id, ZrealizujJako jako, Dokument zrodlo)
        {
            var dokument = Nexo.Dokument(id);
            // The new document's symbol must equal the enum member's name, for example "WZv".
            Assert.Equal(jako.ToString(), dokument.Symbol);
            // Lines are compared in order as "product id x quantity" strings, so quantities must
            // carry over unchanged, for example 2 for each line of an order.
            Assert.Equal(zrodlo.Pozycje.Select(p => p.Asortyment.Id + "x" + p.Ilosc), dokument.Pozycje.Select(p => p.Asortyment.Id + "x" + p.Ilosc));
        }

        /// <summary>Checks that the bool form returns true and saves one more document of that kind.</summary>
        static void SprawdzBool(Func<bool> realizuj, ZrealizujJako jako)
        {
            // Counting documents by symbol across the whole database shows that the bool form
            // saved exactly one document.
            Func<int> ile = () => Nexo.M<IDokumenty>().Dane.Wszystkie().Count(d => d.Symbol == jako.ToString());
            int przed = ile();
            Assert.True(realizuj());
            Assert.Equal(przed + 1, ile());
        }

        [Fact]
        public void RealizujeZKZDWZIPZNaKazdyRodzajWObuFormach()
        {
            Nexo.Start();
            // The order holds two products, two of each.
            var zk = Nexo.Dokument(Nexo.ZK(Nexo.Towar("A", "Ala"), Nexo.Towar("B", "Bela")));
            var zd = Nexo.ZD(Nexo.Magazyn("MAG"), Nexo.Towar("C", "Cela"));
            string error;
            foreach (var jako in new[] { FS, PA, PAi, WZ, WZv, RW })
            {
                // Each kind is realised twice from the same order: once with the returned id
                // checked and once with the bool form counted.
                Sprawdz(NexoHelperClass.ZrealizujZKJako_RetID(zk.Id, jako, out error), jako, zk);
                SprawdzBool(() => NexoHelperClass.ZrealizujZKJako(zk.Id, jako, out error), jako);
            }
            foreach (var jako in new[] { FZ, RR, PZ, PW, PZv, RW })
            {
                Sprawdz(NexoHelperClass.ZrealizujZDJako_RetID(zd.Id, jako, out error), jako, zd);
                SprawdzBool(() => NexoHelperClass.ZrealizujZDJako(zd.Id, jako, out error), jako);
            }
            // An issue made from the order becomes the source for the invoice and receipt kinds
            // below.
            var wz = Nexo.Dokument(NexoHelperClass.ZrealizujZKJako_RetID(zk.Id, WZ, out error));
            foreach (var jako in new[] { FS, PA, PAi })
            {
                Sprawdz(NexoHelperClass.ZrealizujWZJako_RetID(wz.Id, jako, out error), jako, wz);
                SprawdzBool(() => NexoHelperClass.ZrealizujWZJako(wz.Id, jako, out error), jako);
            }
            // The receipt made from the supplier order can then be realised as FZ or RR.
            var pz = Nexo.PZ(zd);
            foreach (var jako in new[] { FZ, RR })
            {
                Sprawdz(NexoHelperClass.ZrealizujPZJako_RetID(pz.Id, jako, out error), jako, pz);
                SprawdzBool(() => NexoHelperClass.ZrealizujPZJako(pz.Id, jako, out error), jako);
            }
            // error holds what the last call left, and it must be empty.
            Assert.Equal("", error);
        }

        [Fact]
        public void BrakDokumentuInnyTypLubRodzajDajaFalseIMinusJeden()
        {
            Nexo.Start();
            int zk = Nexo.ZK(Nexo.Towar("A", "Ala"));
            string error;
            Assert.Equal(-1, NexoHelperClass.ZrealizujZKJako_RetID(-1, FS, out error));
            // An order id passed to the supplier-order call is a type mismatch and gives -1.
            Assert.Equal(-1, NexoHelperClass.ZrealizujZDJako_RetID(zk, FZ, out error));
            // FZ is not offered for a customer order, so this also gives -1.
            Assert.Equal(-1, NexoHelperClass.ZrealizujZKJako_RetID(zk, FZ, out error));
            Assert.False(NexoHelperClass.ZrealizujZKJako(zk, PZ, out error));
            // The order id passed to the issue call gives false, and error stays empty.
            Assert.False(NexoHelperClass.ZrealizujWZJako(zk, FS, out error));
            Assert.Equal("", error);
        }

        [Fact]
        public void SkutekMagazynowyUstawiaStatusDomyslny()
        {
            Nexo.Start();
            var towar = Nexo.Towar("A", "Ala");
            var pz = Nexo.PZ(Nexo.ZD(Nexo.Magazyn("MAG"), towar));
            var wz = Nexo.WZ(towar);
            var statusy = Nexo.M<IStatusyDokumentow>().DaneDomyslne;

            // The effect sets the receipt's status to the received-goods default and the issue's
            // status to the reserved-deliveries default.
            Assert.True(NexoHelperClass.WywolajSkutekMagazynowyDokumentu(pz.Id, TypDokumentuNexo.DokumentPZ));
            Assert.True(NexoHelperClass.WywolajSkutekMagazynowyDokumentu(wz.Id, TypDokumentuNexo.DokumentWZ));
            Assert.Same(statusy.Przychod_PrzyjetyTowar, pz.StatusDokumentu);
            Assert.Same(statusy.Rozchod_RezerwowaneDostawy, wz.StatusDokumentu);
            // An issue id given with the PZ or RW kind gives false.
            Assert.False(NexoHelperClass.WywolajSkutekMagazynowyDokumentu(wz.Id, TypDokumentuNexo.DokumentPZ));
            Assert.False(NexoHelperClass.WywolajSkutekMagazynowyDokumentu(wz.Id, TypDokumentuNexo.DokumentRW));
        }
    }
}
