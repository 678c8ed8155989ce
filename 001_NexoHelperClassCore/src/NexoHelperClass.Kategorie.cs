/*
 * Assigns a document category to an existing Nexo document, looked up by numeric id, and saves it.
 * Every method follows the same path: find the document by id in IDokumenty, find the category by
 * id in IKategorieDokumentow, look up the same id in a type-specific collection, open that entity
 * with Znajdz inside a using block, set KategoriaDokumentu and call Zapisz.
 * UstawKategorieDoDokumentu picks the collection from a TypDokumentuNexo value, while the other
 * three methods are each fixed to one collection. The result is whatever Zapisz returns, or false
 * when an earlier step stops or any exception is thrown, because exceptions are swallowed.
 */
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.DatabaseAccess;
using InsERT.Mox.ObiektyBiznesowe;
using System.Data;
using System.Linq;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        // ID dokumentu
        // Rodzaj dokumentu 
        // ID Nexo kategorii dokumentu
        public static bool UstawKategorieDoDokumentu(int id_dokumentu, TypDokumentuNexo rodzaj_dokumentu, int id_kategorii)
        {
            // Stays false unless a Zapisz call is reached, so every early exit returns false.
            bool out_bool = false;

            // The empty catch turns any exception from the lookups or the save into a plain false,
            // and the caller gets no detail about the cause.
            try
            {

                // pobranie dokumentu
                var document = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                // A missing id in IDokumenty ends the method here, before the category is read.
                if (document != null)
                {
                    // The category entity itself, not its id, is assigned to KategoriaDokumentu
                    // later, so it has to be loaded first; a missing category returns false.
                    var kategoria = Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Wszystkie().ToList().Where(x => x.Id == id_kategorii).FirstOrDefault();
                    if (kategoria != null)
                    {
                        // Only the six listed TypDokumentuNexo values are handled; any other value
                        // falls through every branch and returns false without saving.
                        if (rodzaj_dokumentu == TypDokumentuNexo.DokumentWZ)
                        {
                            // The id from the generic document is looked up again among WZ
                            // documents; if no WZ has that id, dok is null and nothing is saved.
                            var dok = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Dane.Wszystkie().
                                Where(x => x.Id == document.Id).FirstOrDefault();
                            if (dok != null)
                            {
                                // Znajdz opens the found entity as an editable business object;
                                // the using block disposes it right after the save, whether or not
                                // Zapisz succeeds.
                                using (var obj = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Znajdz(dok))
                                {
                                    obj.Dane.KategoriaDokumentu = kategoria;
                                    // The return value of Zapisz becomes the method result, so a
                                    // rejected save reports false even though the category was
                                    // assigned in memory.
                                    out_bool = obj.Zapisz();
                                }
                            }

                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentPZ)
                        {
                            // DokumentPZ maps to IPrzyjeciaZewnetrzne, with the same lookup, null
                            // check and save as the WZ branch.
                            var dok = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Dane.Wszystkie().
                                Where(x => x.Id == document.Id).FirstOrDefault();
                            if (dok != null)
                            {
                                using (var obj = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Znajdz(dok))
                                {
                                    obj.Dane.KategoriaDokumentu = kategoria;
                                    out_bool = obj.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentDS)
                        {
                            // DokumentDS maps to IDokumentySprzedazy.
                            var dok = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Dane.Wszystkie().
                                Where(x => x.Id == document.Id).FirstOrDefault();
                            if (dok != null)
                            {
                                using (var obj = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Znajdz(dok))
                                {
                                    obj.Dane.KategoriaDokumentu = kategoria;
                                    out_bool = obj.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentDZ)
                        {
                            // DokumentDZ maps to IDokumentyZakupu.
                            var dok = Sfera.PodajObiektTypu<IDokumentyZakupu>().Dane.Wszystkie().
                                Where(x => x.Id == document.Id).FirstOrDefault();
                            if (dok != null)
                            {
                                using (var obj = Sfera.PodajObiektTypu<IDokumentyZakupu>().Znajdz(dok))
                                {
                                    obj.Dane.KategoriaDokumentu = kategoria;
                                    out_bool = obj.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentZK)
                        {
                            // DokumentZK maps to IZamowieniaOdKlientow.
                            var dok = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Dane.Wszystkie().
                                Where(x => x.Id == document.Id).FirstOrDefault();
                            if (dok != null)
                            {
                                using (var obj = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Znajdz(dok))
                                {
                                    obj.Dane.KategoriaDokumentu = kategoria;
                                    out_bool = obj.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentZD)
                        {
                            // DokumentZD maps to IZamowieniaDoDostawcow.
                            var dok = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane.Wszystkie().
                                Where(x => x.Id == document.Id).FirstOrDefault();
                            if (dok != null)
                            {
                                using (var obj = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Znajdz(dok))
                                {
                                    obj.Dane.KategoriaDokumentu = kategoria;
                                    out_bool = obj.Zapisz();
                                }
                            }
                        }
                    }

                }
            }
            catch
            {
            }

            // Reached on every path, including after a swallowed exception.
            return out_bool;
        }

        // zmiana kategorii dla dokumentów
        public static bool UstawKategorieDoDokumentuPrzyjecia(int id_dokumentu, int id_kategorii)
        {
            // Works like the DokumentPZ branch of UstawKategorieDoDokumentu but has the collection
            // fixed to IPrzyjeciaZewnetrzne.
            bool out_bool = false;

            try
            {

                // pobranie dokumentu
                var document = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                if (document != null)
                {
                    var kategoria = Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Wszystkie().ToList().Where(x => x.Id == id_kategorii).FirstOrDefault();
                    if (kategoria != null)
                    {
                        // Unlike the branches above, dok goes to Znajdz without its own null
                        // check, so the outcome for an id that is not a PZ rests on how Znajdz
                        // handles null; an exception there ends in the empty catch and false.
                        var dok = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Dane.Wszystkie().
                            Where(x => x.Id == document.Id).FirstOrDefault();

                        // The entity is disposed when the using block ends, after Zapisz has run.
                        using (var obj = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Znajdz(dok))
                        {
                            obj.Dane.KategoriaDokumentu = kategoria;
                            out_bool = obj.Zapisz();
                        }
                    }
                }
            }
            catch 
            {
            }
            // False unless the PZ save itself succeeded.
            return out_bool;
        }

        /// <summary>
        /// Same sequence as UstawKategorieDoDokumentuPrzyjecia, with the collection fixed to
        /// IZamowieniaOdKlientow, matching the DokumentZK branch of UstawKategorieDoDokumentu.
        /// </summary>
        public static bool UstawKategorieDoDokumentuZamowienia(int id_dokumentu, int id_kategorii)
        {
            bool out_bool = false;

            try
            {

                // pobranie dokumentu
                var document = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                if (document != null)
                {
                    var kategoria = Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Wszystkie().ToList().Where(x => x.Id == id_kategorii).FirstOrDefault();
                    if (kategoria != null)
                    {
                        // As in the receipt method, dok is passed straight to Znajdz, so an id
                        // that is a document but not a customer order depends on Znajdz and the
                        // catch below.
                        var dok = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Dane.Wszystkie().
                            Where(x => x.Id == document.Id).FirstOrDefault();

                        using (var obj = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Znajdz(dok))
                        {
                            obj.Dane.KategoriaDokumentu = kategoria;
                            out_bool = obj.Zapisz();
                        }
                    }
                }
            }
            catch 
            {
            }
            // False unless the order save returned true.
            return out_bool;
        }

        /// <summary>
        /// Same sequence, with the collection fixed to IZamowieniaDoDostawcow, matching the
        /// DokumentZD branch of UstawKategorieDoDokumentu.
        /// </summary>
        public static bool UstawKategorieDoDokumentuZlecenia(int id_dokumentu, int id_kategorii)
        {
            bool out_bool = false;

            try
            {

                // pobranie dokumentu
                var document = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                if (document != null)
                {
                    var kategoria = Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Wszystkie().ToList().Where(x => x.Id == id_kategorii).FirstOrDefault();
                    if (kategoria != null)
                    {
                        // The id must exist both in IDokumenty and among supplier orders for
                        // Zapisz to be reached.
                        var dok = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane.Wszystkie().
                            Where(x => x.Id == document.Id).FirstOrDefault();

                        using (var obj = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Znajdz(dok))
                        {
                            obj.Dane.KategoriaDokumentu = kategoria;
                            out_bool = obj.Zapisz();
                        }
                    }
                }

            }

            catch 
            {
            }


            // Returns the Zapisz result, or false if a lookup stopped the method or an exception
            // was caught.
            return out_bool;

        }
    }
}
