/*
 * Attaches a user-defined flag to a logistics document and saves the document, returning whether
 * the save succeeded. The single method first confirms through Sfera that both the document id and
 * the flag id exist. It then picks the typed document collection that matches the caller's
 * document kind and opens the document from it. It sets the flag, with an optional new
 * description, and calls Zapisz. Every failure path, including exceptions, ends in the same
 * boolean return, so callers get no error detail.
 */
using System.Linq;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {

        /// <summary>
        /// Returns true only when the typed object's Zapisz returns true. A missing document, a
        /// missing flag, a document kind with no branch below, or a document that is not of the
        /// stated kind all leave the result false. The caller must pass the kind that matches the
        /// document, because id_dokumentu alone does not choose the collection. For example, asking
        /// for DokumentWZ with the id of a PZ document gives false even though both ids exist.
        /// </summary>
        public static bool UstawFlageDoDokumentu(int id_dokumentu, int id_flagi, TypDokumentuNexo rodzaj_dokumentu, string opis = null)
        {
            // Stays false unless a branch reaches its Zapisz call. This is the value returned on
            // every early exit and after a caught exception.
            bool result = false;

            // Every Sfera call below sits inside this try, so the method never throws to its
            // caller.
            try
            {
                //pobieram dokument
                var doc = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                // The generic document collection holds documents of all logistics kinds. A null
                // here means the id does not exist at all, and no flag lookup or typed query is
                // attempted.
                if (doc != null)
                {
                    // The flag is resolved once by its id from the user-defined flags, before any
                    // document kind is examined, so all branches share the same flag object.
                    var flag = Sfera.PodajObiektTypu<InsERT.Moria.Flagi.IFlagiWlasne>().Dane.Wszystkie().ToList().Where(x => x.Id == id_flagi).FirstOrDefault();

                    // Without a matching flag nothing is written and the method returns false.
                    if (flag != null)
                    {
                        // Each branch repeats the same four steps against a different typed
                        // collection. It finds the row by doc.Id, opens it with Znajdz, sets
                        // FlagaWlasna and calls Zapisz. A value of rodzaj_dokumentu that matches
                        // none of the branches falls through and returns false.
                        if (rodzaj_dokumentu == TypDokumentuNexo.DokumentWZ)
                        {
                            //dokument WZ
                            var doc_wz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IWydaniaZewnetrzne>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // The typed query narrows the generic hit to WZ documents. If the id
                            // belongs to another kind, this is null and the branch ends without
                            // saving.
                            if (doc_wz != null)
                            {
                                // Znajdz turns the found row into an editable object. The using
                                // block disposes it after Zapisz, so the object is released even
                                // when saving throws.
                                using (var lwz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IWydaniaZewnetrzne>().Znajdz(doc_wz))
                                {
                                    // The description changes only for a non-empty opis. With null
                                    // or an empty string, the flag keeps its current Opis. The
                                    // change is made on the shared flag object before it is
                                    // assigned to the document.
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    // The assignment affects only the in-memory object until
                                    // Zapisz runs on the next line.
                                    lwz.Dane.FlagaWlasna = flag;
                                    // The save outcome becomes the method's result directly. If
                                    // Dispose throws after a successful save, result is already
                                    // true and the catch below keeps that value.
                                    result = lwz.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentKWZ)
                        {
                            //dokument KWZ
                            var doc_kwz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKorektyWydanZewnetrznych>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Correction documents of outgoing goods use their own collection. A
                            // plain WZ id passed with DokumentKWZ therefore yields null here.
                            if (doc_kwz != null)
                            {
                                using (var lkwz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKorektyWydanZewnetrznych>().Znajdz(doc_kwz))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lkwz.Dane.FlagaWlasna = flag;
                                    result = lkwz.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentRW)
                        {
                            //dokument RW
                            var doc_rw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IRozchodyWewnetrzne>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Internal issue documents are looked up and saved with the same steps
                            // as the WZ branch.
                            if (doc_rw != null)
                            {
                                using (var lrw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IRozchodyWewnetrzne>().Znajdz(doc_rw))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lrw.Dane.FlagaWlasna = flag;
                                    result = lrw.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentKRW)
                        {
                            //dokument KRW
                            var doc_krw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKorektyRozchodowWewnetrznych>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Corrections of internal issues have their own typed collection. An
                            // RW id sent as KRW does not match and returns false.
                            if (doc_krw != null)
                            {
                                using (var lkrw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKorektyRozchodowWewnetrznych>().Znajdz(doc_krw))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lkrw.Dane.FlagaWlasna = flag;
                                    result = lkrw.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentPW)
                        {
                            //dokument PW
                            var doc_pw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IPrzychodyWewnetrzne>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Internal receipts follow the same find, open, flag and save
                            // sequence.
                            if (doc_pw != null)
                            {
                                using (var lpw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IPrzychodyWewnetrzne>().Znajdz(doc_pw))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lpw.Dane.FlagaWlasna = flag;
                                    result = lpw.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentKPW)
                        {
                            //dokument KPW
                            var doc_kpw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKorektyPrzychodowWewnetrznych>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Corrections of internal receipts are matched only in this
                            // collection, by the same id checked earlier.
                            if (doc_kpw != null)
                            {
                                using (var lkpw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKorektyPrzychodowWewnetrznych>().Znajdz(doc_kpw))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lkpw.Dane.FlagaWlasna = flag;
                                    result = lkpw.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentPZ)
                        {
                            //dokument PZ
                            var doc_pz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IPrzyjeciaZewnetrzne>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // External receipts use the same steps, and their Zapisz result is
                            // returned unchanged.
                            if (doc_pz != null)
                            {
                                using (var lpz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IPrzyjeciaZewnetrzne>().Znajdz(doc_pz))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lpz.Dane.FlagaWlasna = flag;
                                    result = lpz.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentKPZ)
                        {
                            //dokument KPZ
                            var doc_kpz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKorektyPrzyjecZewnetrznych>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Corrections of external receipts are handled here. The opis rule and
                            // the save order match the other branches.
                            if (doc_kpz != null)
                            {
                                using (var lkpz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKorektyPrzyjecZewnetrznych>().Znajdz(doc_kpz))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lkpz.Dane.FlagaWlasna = flag;
                                    result = lkpz.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentMMW)
                        {
                            //dokument MMW
                            var doc_mmw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IWydaniaMiedzymagazynowe>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // The issuing side of a warehouse transfer is a separate kind from the
                            // receiving side handled in the next branch.
                            if (doc_mmw != null)
                            {
                                using (var lmmw = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IWydaniaMiedzymagazynowe>().Znajdz(doc_mmw))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lmmw.Dane.FlagaWlasna = flag;
                                    result = lmmw.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentMMP)
                        {
                            //dokument MMP
                            var doc_mmp = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IPrzyjeciaMiedzymagazynowe>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // The receiving side of a warehouse transfer is matched only when the
                            // caller passes DokumentMMP.
                            if (doc_mmp != null)
                            {
                                using (var lmmp = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IPrzyjeciaMiedzymagazynowe>().Znajdz(doc_mmp))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lmmp.Dane.FlagaWlasna = flag;
                                    result = lmmp.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentDS)
                        {
                            //dokument DS
                            var doc_ds = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IDokumentySprzedazy>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Sales documents share this pattern. Only the id and the kind decide
                            // which record is flagged.
                            if (doc_ds != null)
                            {
                                using (var lds = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IDokumentySprzedazy>().Znajdz(doc_ds))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lds.Dane.FlagaWlasna = flag;
                                    result = lds.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentDZ)
                        {
                            //dokument DZ
                            var doc_dz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IDokumentyZakupu>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Purchase documents are looked up in their own typed collection
                            // before being opened for editing.
                            if (doc_dz != null)
                            {
                                using (var ldz = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IDokumentyZakupu>().Znajdz(doc_dz))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    ldz.Dane.FlagaWlasna = flag;
                                    result = ldz.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentZK)
                        {
                            //dokument ZK
                            var doc_zk = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IZamowieniaOdKlientow>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Customer orders follow the same pattern as the other branches.
                            if (doc_zk != null)
                            {
                                using (var lzk = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IZamowieniaOdKlientow>().Znajdz(doc_zk))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lzk.Dane.FlagaWlasna = flag;
                                    result = lzk.Zapisz();
                                }
                            }
                        }
                        else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentZD)
                        {
                            //dokument ZD
                            var doc_zd = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IZamowieniaDoDostawcow>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                            // Supplier orders form the last supported kind. Any enum value beyond
                            // this branch leaves result false.
                            if (doc_zd != null)
                            {
                                using (var lzd = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IZamowieniaDoDostawcow>().Znajdz(doc_zd))
                                {
                                    if (!string.IsNullOrEmpty(opis)) flag.Opis = opis;
                                    lzd.Dane.FlagaWlasna = flag;
                                    result = lzd.Zapisz();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }


            // Holds false on any missing data or exception raised before Zapisz returns, and
            // otherwise the value that Zapisz returned.
            return result;
        }
    }

}
