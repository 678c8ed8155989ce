using System.Linq;
using InsERT.Moria.ModelDanych;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Lines of a customer order (ZK).</summary>
    public class ZamowienieTests
    {
        [Fact]
        public void TworzyZamowienieKlientaIDodajePozycje()
        {
            Nexo.Start();
            var klient = Nexo.Firma("K1", "Klient");
            var towar = Nexo.Towar("T1", "Taśma");

            var tasma = Nexo.Towar("T2", "Taśma szeroka");

            int id = NexoHelperClass.Zamowienie_Utworz(klient.Id);
            NexoHelperClass.Zamowienie_DodajPozycje(towar.Id, 3, 95.00m);
            NexoHelperClass.Zamowienie_DodajPozycje(0, 1, 1m); // a non-positive id adds nothing
            NexoHelperClass.Zamowienie_DodajPozycje(tasma.Id, 10, 12.30m);

            var zk = (DokumentZK)Nexo.Dokument(id);
            Assert.Same(klient, zk.Podmiot);
            var pozycja = zk.Pozycje.First();
            Assert.Equal(new object[] { towar, 3m, 95.00m }, new object[] { pozycja.Asortyment, pozycja.Ilosc, pozycja.Cena.BruttoPoRabacie });
            Assert.Equal(2, zk.Pozycje.Count());
            Assert.Equal(408.00m, zk.WartoscBrutto); // computed when the order is saved

            // After a failed Zamowienie_Utworz the previous order is no longer current.
            Assert.Equal(-1, NexoHelperClass.Zamowienie_Utworz(-1));
            Assert.Throws<System.Exception>(() => NexoHelperClass.Zamowienie_DodajPozycje(towar.Id, 1, 1m));
            Assert.Equal(2, zk.Pozycje.Count());
        }
    }
}
