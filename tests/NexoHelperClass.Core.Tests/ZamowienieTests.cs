using System.Linq;
using InsERT.Moria.ModelDanych;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>F: lines of a customer order (ZK).</summary>
    public class ZamowienieTests
    {
        [Fact]
        public void TworzyZamowienieKlientaIDodajePozycje()
        {
            Nexo.Start();
            var klient = Nexo.Firma("K1", "Klient");
            var towar = Nexo.Towar("T1", "Taśma");

            int id = NexoHelperClass.Zamowienie_Utworz(klient.Id);
            NexoHelperClass.Zamowienie_DodajPozycje(towar.Id, 3, 12.5m);
            NexoHelperClass.Zamowienie_DodajPozycje(0, 1, 1m); // a non-positive id adds nothing

            var zk = (DokumentZK)Nexo.Dokument(id);
            Assert.Same(klient, zk.Podmiot);
            var pozycja = zk.Pozycje.Single();
            Assert.Equal(new object[] { towar, 3m, 12.5m }, new object[] { pozycja.Asortyment, pozycja.Ilosc, pozycja.Cena.BruttoPoRabacie });
            Assert.Equal(-1, NexoHelperClass.Zamowienie_Utworz(-1));
        }
    }
}
