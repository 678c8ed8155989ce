/*
 * Runs a console walk-through against a nexo database. It starts the Sfera session, then saves two
 * products, a company and a custom flag through Zapisz, and opens a ZK order with two lines. Next
 * it looks the product up by name and the contractor by NIP, and adds a group and a feature to the
 * product. Finally it realizes the order as a WZ, prints the WZ lines, sets the flag on that WZ
 * and ends the session. UruchomSfere must run first because every later step goes through
 * NexoHelperClass.Sfera, and ZakonczSfere comes last.
 */
using System;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Flagi;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;

namespace NexoHelperClass.Core.Przyklad
{
    /// <summary>
    /// Przykład: sesja Sfery na zastępczym SDK nexo, towary, klient, zamówienie ZK zrealizowane jako WZ, flaga
    /// </summary>
    class Program
    {
        /// <summary>
        /// Fills a new business object through the ustaw callback, saves it and returns its data.
        /// The using block disposes the object whether the save succeeds or throws. A failed save
        /// copies the object's errors into the static Rozszerzenia.bledy and raises them as the
        /// exception message, so Main stops at the first record that does not save.
        /// </summary>
        static T Zapisz<T>(IObiektBiznesowy<T> obiekt, Action<T> ustaw)
        {
            using (obiekt)
            {
                ustaw(obiekt.Dane);
                if (!obiekt.Zapisz())
                {
                    obiekt.WypiszBledy();
                    // getBledy returns the static text that WypiszBledy has just set, so the two
                    // calls must stay in this order.
                    throw new Exception(Rozszerzenia.getBledy());
                }
                return obiekt.Dane;
            }
        }

        static void Main()
        {
            NexoHelperClass.UruchomSfere("(local)", "Przyklad");
            Console.WriteLine("Sfera uruchomiona: " + NexoHelperClass.CzySferaUruchomiona());

            #region Dane w bazie nexo
            var sfera = NexoHelperClass.Sfera;
            Asortyment mlotek = Zapisz(sfera.PodajObiektTypu<IAsortymenty>().Utworz(), a => { a.Symbol = "MLT"; a.Nazwa = "Młotek"; });
            Asortyment sruba = Zapisz(sfera.PodajObiektTypu<IAsortymenty>().Utworz(), a => { a.Symbol = "SRB"; a.Nazwa = "Śruba M6"; });
            Podmiot klient = Zapisz(sfera.PodajObiektTypu<IPodmioty>().UtworzFirme(), p => { p.Symbol = "ACME"; p.NazwaSkrocona = "Acme"; p.NIP = "1234563218"; });
            FlagaWlasna flaga = Zapisz(sfera.PodajObiektTypu<IFlagiWlasne>().Utworz(), f => f.Opis = "Do wysyłki");

            int idZK = NexoHelperClass.Zamowienie_Utworz(klient.Id);
            NexoHelperClass.Zamowienie_DodajPozycje(mlotek.Id, 2, 49.90m);
            NexoHelperClass.Zamowienie_DodajPozycje(sruba.Id, 100, 0.35m);
            Console.WriteLine("ZK: " + idZK);
            #endregion

            Asortyment towar = NexoHelperClass.Asortyment_Szukaj("Śruba M6", NexoRozpoznajTowarPo.Nazwa);
            Console.WriteLine("Towar: " + towar.Symbol + " " + towar.Nazwa);
            // The NIP is written here with dashes, while the company saved above holds it without
            // them.
            Podmiot kontrahent = NexoHelperClass.Kontrahent_Szukaj("123-456-32-18", NexoRozpoznajKontrahentaPo.NIP);
            Console.WriteLine("Kontrahent: " + kontrahent.Symbol + " " + kontrahent.NazwaSkrocona);

            Console.WriteLine("Grupa: " + NexoHelperClass.Towary_DodajGrupe(towar.Id, "Elementy złączne"));
            Console.WriteLine("Cecha: " + NexoHelperClass.Towary_DodajCeche(towar.Id, "Ocynk"));

            string blad;
            // The returned id is used below both to read the WZ back and to set the flag on it;
            // the error text arrives through blad and is printed straight after the id with no
            // separator.
            int idWZ = NexoHelperClass.ZrealizujZKJako_RetID(idZK, ZrealizujJako.WZ, out blad);
            Console.WriteLine("WZ: " + idWZ + blad);
            foreach (var wz in sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IWydaniaZewnetrzne>().Dane.Wszystkie(d => d.Id == idWZ))
                foreach (var p in wz.Pozycje)
                    Console.WriteLine("  " + p.LP + ". " + p.Asortyment.Nazwa + " x " + p.Ilosc);

            Console.WriteLine("Flaga na WZ: " + NexoHelperClass.UstawFlageDoDokumentu(idWZ, flaga.Id, TypDokumentuNexo.DokumentWZ));
            NexoHelperClass.ZakonczSfere();
        }
    }
}
