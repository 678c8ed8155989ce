using System;
using System.Linq;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Mox.ObiektyBiznesowe;
using Xunit;

// NexoHelperClass keeps its session in a static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Starts Sfera on a fresh database of the stand-in and puts data in through the SDK calls.</summary>
    static class Nexo
    {
        public static void Start()
        {
            NexoHelperClass.UruchomSfere("(local)", "test-" + Guid.NewGuid());
        }

        public static T M<T>()
        {
            return NexoHelperClass.Sfera.PodajObiektTypu<T>();
        }

        public static T Dodaj<T>(IObiektBiznesowy<T> obiekt, Action<T> ustaw)
        {
            using (obiekt)
            {
                ustaw(obiekt.Dane);
                Assert.True(obiekt.Zapisz(), string.Join("; ", obiekt.Bledy));
                return obiekt.Dane;
            }
        }

        public static Asortyment Towar(string symbol, string nazwa)
        {
            return Dodaj(M<IAsortymenty>().Utworz(), a => { a.Symbol = symbol; a.Nazwa = nazwa; });
        }

        public static Podmiot Firma(string symbol, string nazwa, string nip = null)
        {
            return Dodaj(M<IPodmioty>().UtworzFirme(), p => { p.Symbol = symbol; p.NazwaSkrocona = nazwa; p.NIP = nip; });
        }

        public static Magazyn Magazyn(string symbol)
        {
            return Dodaj(M<IMagazyny>().Utworz(), m => { m.Symbol = symbol; m.Nazwa = "Magazyn " + symbol; });
        }

        public static Dokument Dokument(int id)
        {
            return M<IDokumenty>().Dane.Wszystkie().Single(d => d.Id == id);
        }

        /// <summary>A customer order made by the library: two of each product at 10 gross.</summary>
        public static int ZK(params Asortyment[] towary)
        {
            int id = NexoHelperClass.Zamowienie_Utworz(Firma("K" + Guid.NewGuid(), "Klient").Id);
            foreach (var t in towary)
                NexoHelperClass.Zamowienie_DodajPozycje(t.Id, 2, 10m);
            return id;
        }

        /// <summary>An issue (WZ) realised by the library from a new customer order.</summary>
        public static DokumentWZ WZ(Asortyment towar)
        {
            string error;
            return (DokumentWZ)Dokument(NexoHelperClass.ZrealizujZKJako_RetID(ZK(towar), ZrealizujJako.WZ, out error));
        }

        /// <summary>A supplier order into the warehouse: five of each product.</summary>
        public static DokumentZD ZD(Magazyn magazyn, params Asortyment[] towary)
        {
            using (var zd = M<IZamowieniaDoDostawcow>().Utworz())
            {
                zd.Dane.Magazyn = magazyn;
                foreach (var t in towary)
                    zd.Pozycje.Dodaj(t, 5, t.JednostkaSprzedazy);
                Assert.True(zd.Zapisz());
                return zd.Dane;
            }
        }

        /// <summary>A receipt (PZ) from the supplier order, as nexo's SDK fills it.</summary>
        public static DokumentPZ PZ(DokumentZD zd)
        {
            using (var pz = M<IPrzyjeciaZewnetrzne>().UtworzPrzyjecieZewnetrzne())
            {
                pz.WypelnijNaPodstawieZD(zd.Pozycje, zd, ParametryGrupowaniaPrzyjec.BezKonsolidacji);
                Assert.True(pz.Zapisz());
                return pz.Dane;
            }
        }
    }
}
