/*
 * Turns an existing document into a follow-on document through the Sfera API. A customer order
 * (ZK) or supplier order (ZD) can become a sales, purchase or warehouse document, and a WZ or PZ
 * can become an invoice or receipt whose new id is returned. Each method first finds the id among
 * all documents through IDokumenty, then looks it up again in the collection of the expected
 * source type, so an id of another kind falls through with no work done. The chosen target is
 * created in a using block, filled from the source's positions and saved with Zapisz. On a failed
 * save, WypiszBledy is called on the new object before the message is built from
 * Rozszerzenia.getBledy(), and any exception is reduced to its message.
 */
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Sfera;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {

      
        /// <summary>
        /// Zrealizuj dokument ZK na jeden z dostepynch typtów (paragon, faktura)
        /// </summary>
        /// <param name="id_dokumentu">wartość int identyfikująca dokument</param>
        /// <param name="zrealizuj">nożliwe do zrealizowania: FS, PA, PAi, RW, WZ, WZv</param>
        /// <param name="error">treść bledu</param>
        public static bool ZrealizujZKJako(int id_dokumentu, ZrealizujJako zrealizuj, out string error)
        {
            bool ret = false;
            // error starts empty so it is assigned on every return path, as an out parameter must
            // be; only the save-failure branches and the catch put text in it.
            error = "";
            try
            {
                // ToList() loads every document before Where runs, so the id match is done in
                // memory over the whole set; FirstOrDefault yields null when no document has this
                // id.
                var doc = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                if (doc != null)
                {
                    // doc.Id equals id_dokumentu, so this second lookup only tells whether that
                    // document is a customer order; for any other document type it yields null and
                    // nothing is created.
                    var doc_zk = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                    if (doc_zk != null)
                    {
                        //tutaj wykonanie zadania realizacji innego dokumentu z ZK ale nawiązującego z pozycji ZK 
                        if (zrealizuj == ZrealizujJako.FS)
                        {
                            // The using block disposes the new invoice after the save attempt,
                            // whether Zapisz succeeded or not.
                            using (var fv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzFaktureSprzedazy())
                            {

                                // Every position of the order is passed, so the invoice is filled
                                // from the whole ZK rather than a chosen subset of its lines.
                                fv.WypelnijNaPodstawieZK(doc_zk.Pozycje, doc_zk, ParametryGrupowaniaDS.BezKonsolidacji);
                                // Zapisz reports a failed save by returning false rather than
                                // throwing, which is why the else branch gathers the error text.
                                if (fv.Zapisz())
                                {
                                    // ret becomes true only after a successful save; this method
                                    // does not report the id of the document it created.
                                    ret = true;
                                }
                                else
                                {
                                    // WypiszBledy is called on the unsaved object before
                                    // Rozszerzenia.getBledy() is read, the order every failure
                                    // branch in this file keeps.
                                    fv.WypiszBledy();
                                    // The message is a fixed prefix, two line breaks, then the
                                    // text from getBledy(); ret stays false on this path.
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.PA)
                        {
                            using (var fv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagon())
                            {
                                // Same fill and save as the invoice branch, applied to a receipt
                                // created by UtworzParagon.
                                fv.WypelnijNaPodstawieZK(doc_zk.Pozycje, doc_zk, ParametryGrupowaniaDS.BezKonsolidacji);
                                if (fv.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    fv.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.PAi)
                        {
                            // Named-receipt variant, filled and saved like the two sales branches
                            // above.
                            using (var fv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagonImienny())
                            {
                                fv.WypelnijNaPodstawieZK(doc_zk.Pozycje, doc_zk, ParametryGrupowaniaDS.BezKonsolidacji);
                                if (fv.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    fv.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.WZ)
                        {
                            using (var wz = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().UtworzWydanieZewnetrzne())
                            {
                                // External issues are filled from the positions and the order
                                // alone, with no grouping option, unlike the sales documents.
                                wz.WypelnijNaPodstawieZK(doc_zk.Pozycje, doc_zk);
                                if (wz.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    wz.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.WZv)
                        {
                            using (var wz = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().UtworzWydanieZewnetrzneVAT())
                            {
                                // VAT variant of the external issue; otherwise handled exactly
                                // like the WZ branch.
                                wz.WypelnijNaPodstawieZK(doc_zk.Pozycje, doc_zk);

                                if (wz.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    wz.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.RW)
                        {
                            // The internal issue (RW) is created with the generic Utworz and, like
                            // the sales documents, gets the ParametryGrupowaniaDS option.
                            using (var rw = Sfera.PodajObiektTypu<IRozchodyWewnetrzne>().Utworz())
                            {
                                rw.WypelnijNaPodstawieZK(doc_zk.Pozycje, doc_zk, ParametryGrupowaniaDS.BezKonsolidacji);
                                if (rw.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    rw.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only the message is kept, not the stack trace or inner exceptions. ret is set to
                // true inside the using block, so if disposal throws after a successful save, true
                // is returned together with this message.
                error = ex.Message;
            }
            // False with an empty error means the id was not found, the document is not a ZK, or
            // zrealizuj is not one of FS, PA, PAi, WZ, WZv or RW. False with text means the save
            // failed or an exception was thrown.
            return ret;
        }

        /// <summary>
        /// Zrealizuj dokument ZD 
        /// </summary>
        /// <param name="id_dokumentu">wartość int identyfikująca dokument</param>
        /// <param name="zrealizuj">nożliwe do zrealizowania: FZ, RR, PZ, PW</param>
        /// <param name="error">treść bledu</param>
        public static bool ZrealizujZDJako(int id_dokumentu, ZrealizujJako zrealizuj, out string error)
        {
            bool ret = false;
            error = "";
            try
            {
                // Same in-memory lookup over all documents as in ZrealizujZKJako.
                var doc = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                if (doc != null)
                {
                    // Confirms the id is a supplier order; null here skips every branch and leaves
                    // ret false.
                    var doc_zd = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                    // Same filter as the line above, materialised as a list; only the FZ and RR
                    // branches use it, as the collection of orders to fill from.
                    var doc_zd_lista = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane.Wszystkie().Where(x => x.Id == doc.Id).ToList();
                    if (doc_zd != null)
                    {
                        // The branches handle FZ, RR, PZ, PW, PZv and RW; any other value creates
                        // nothing.
                        if (zrealizuj == ZrealizujJako.FZ)
                        {
                            using (var dkz = Sfera.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupu())
                            {
                                // Purchase invoices are filled from the order list in doc_zd_lista,
                                // while the warehouse branches below pass doc_zd.Pozycje.
                                dkz.WypelnijNaPodstawieZD(doc_zd_lista, doc_zd, ParametryGrupowaniaDZ.BezKonsolidacji);
                                // A failed save sets error the same way as in the ZK method.
                                if (dkz.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    dkz.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.RR)
                        {
                            using (var dkz = Sfera.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupuRR())
                            {
                                // The RR purchase invoice is filled from the same order list and
                                // ParametryGrupowaniaDZ option as the FZ branch.
                                dkz.WypelnijNaPodstawieZD(doc_zd_lista, doc_zd, ParametryGrupowaniaDZ.BezKonsolidacji);
                                if (dkz.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    dkz.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.PZ)
                        {
                            using (var pz = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().UtworzPrzyjecieZewnetrzne())
                            {
                                // Receipts take ParametryGrupowaniaPrzyjec, a different grouping
                                // type from the one the purchase-invoice branches use.
                                pz.WypelnijNaPodstawieZD(doc_zd.Pozycje, doc_zd, ParametryGrupowaniaPrzyjec.BezKonsolidacji);
                                if (pz.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    pz.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.PW)
                        {
                            using (var pw = Sfera.PodajObiektTypu<IPrzychodyWewnetrzne>().Utworz())
                            {
                                // The internal receipt (PW), created with Utworz, is filled from
                                // the order positions like the PZ branch.
                                pw.WypelnijNaPodstawieZD(doc_zd.Pozycje, doc_zd, ParametryGrupowaniaPrzyjec.BezKonsolidacji);
                                if (pw.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    pw.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.PZv)
                        {
                            using (var pz = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().UtworzPrzyjecieZewnetrzneVAT())
                            {
                                // VAT variant of the external receipt, otherwise the same as the
                                // PZ branch.
                                pz.WypelnijNaPodstawieZD(doc_zd.Pozycje, doc_zd, ParametryGrupowaniaPrzyjec.BezKonsolidacji);
                                if (pz.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    pz.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.RW)
                        {
                            using (var rw = Sfera.PodajObiektTypu<IRozchodyWewnetrzne>().Utworz())
                            {
                                // RW from a supplier order is filled with ParametryGrupowaniaDS,
                                // not the receipt grouping type used by PZ, PW and PZv.
                                rw.WypelnijNaPodstawieZD(doc_zd.Pozycje, doc_zd, ParametryGrupowaniaDS.BezKonsolidacji);
                                if (rw.Zapisz())
                                {
                                    ret = true;
                                }
                                else
                                {
                                    rw.WypiszBledy();
                                    error = "Błąd zapisu ststusu:\n\n" + Rozszerzenia.getBledy();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only the message is kept; as in the ZK method, a disposal exception after a
                // successful save returns true with this text.
                error = ex.Message;
            }
            // False with an empty error means the id was not found, the document is not a ZD, or
            // zrealizuj is not a handled option. False with text means the save failed or an
            // exception was thrown.
            return ret;
        }

        /// <summary>
        /// Zrealizuj dokument WZ jako dokument sprzedażowy (paragon, faktura) zwróć jego ID
        /// </summary>
        /// <param name="id_dokumentu">wartość int identyfikująca dokument</param>
        /// <param name="zrealizuj">nożliwe do zrealizowania: FS, PA, PAi</param>
        /// <param name="error">treść bledu</param>
        /// <returns>ID wygenerowanego dokumentu (-1 w przypadku bledu)</returns>
        public static int ZrealizujWZJako_RetID(int id_dokumentu, ZrealizujJako zrealizuj, out string error)
        {
            // -1 means no document was created; a real id replaces it only after a successful
            // save.
            int ret = -1;
            error = "";
            try
            {
                // Same in-memory lookup over all documents as in the order methods.
                var doc = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                if (doc != null)
                {
                    // Continues only when the id belongs to an external issue (WZ).
                    var doc_wz = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                    if (doc_wz != null)
                    {
                        if (zrealizuj == ZrealizujJako.FS)
                        {
                            using (var fv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzFaktureSprzedazy())
                            {
                                // The sales document is filled from every position of the WZ with
                                // the ParametryGrupowaniaDS option.
                                fv.WypelnijNaPodstawieWZ(doc_wz.Pozycje, doc_wz, ParametryGrupowaniaDS.BezKonsolidacji);
                                // The check is negated, so the failure branch comes first here,
                                // unlike the ZK and ZD methods; the outcome follows the same rule.
                                if (!fv.Zapisz())
                                {
                                    fv.WypiszBledy();
                                    error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    // The id is read after Zapisz has succeeded and before the
                                    // using block disposes fv.
                                    ret = fv.Dane.Id;
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.PA)
                        {
                            using (var fv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagon())
                            {
                                // Receipt variant, filled and saved like the invoice branch, and
                                // it also returns the new id.
                                fv.WypelnijNaPodstawieWZ(doc_wz.Pozycje, doc_wz, ParametryGrupowaniaDS.BezKonsolidacji);
                                if (!fv.Zapisz())
                                {
                                    fv.WypiszBledy();
                                    error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    ret = fv.Dane.Id;
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.PAi)
                        {
                            using (var fv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagonImienny())
                            {
                                // Named-receipt variant, handled the same way as the two branches
                                // above.
                                fv.WypelnijNaPodstawieWZ(doc_wz.Pozycje, doc_wz, ParametryGrupowaniaDS.BezKonsolidacji);
                                if (!fv.Zapisz())
                                {
                                    fv.WypiszBledy();
                                    error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    ret = fv.Dane.Id;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only the message is kept. Because ret is set before disposal, an exception
                // thrown by disposal after a save returns the new id together with this text.
                error = ex.Message;
            }
            // -1 with an empty error means the id was not found, the document is not a WZ, or
            // zrealizuj is not FS, PA or PAi. -1 with text means the save failed or an exception
            // was thrown.
            return ret;
        }

        /// <summary>
        /// Zrealizuj dokument PZ jako dokument zakupu (faktura, faktura RR) zwróć jego ID
        /// </summary>
        /// <param name="id_dokumentu">wartość int identyfikująca dokument</param>
        /// <param name="zrealizuj">nożliwe do zrealizowania: FZ, RR</param>
        /// <param name="error">treść bledu</param>
        /// <returns>ID wygenerowanego dokumentu (-1 w przypadku bledu)</returns>
        public static int ZrealizujPZJako_RetID(int id_dokumentu, ZrealizujJako zrealizuj, out string error)
        {
            // -1 means no purchase document was created.
            int ret = -1;
            error = "";
            try
            {
                var doc = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                if (doc != null)
                {
                    // Succeeds only when the id belongs to an external receipt (PZ); doc_pz holds
                    // that receipt.
                    var doc_pz = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Dane.Wszystkie().Where(x => x.Id == doc.Id).FirstOrDefault();
                    if (doc_pz != null)
                    {
                        if (zrealizuj == ZrealizujJako.FZ)
                        {
                            using (var fv = Sfera.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupu())
                            {
                                // Both purchase-invoice branches use every PZ position and
                                // ParametryGrupowaniaDZ, the same grouping type as the purchase
                                // invoices in ZrealizujZDJako.
                                fv.WypelnijNaPodstawiePZ(doc_pz.Pozycje, doc_pz, ParametryGrupowaniaDZ.BezKonsolidacji);
                                if (!fv.Zapisz())
                                {
                                    fv.WypiszBledy();
                                    error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    // The id is taken after a successful save and before fv is
                                    // disposed at the end of the using block.
                                    ret = fv.Dane.Id;
                                }
                            }
                        }
                        else if (zrealizuj == ZrealizujJako.RR)
                        {
                            using (var fv = Sfera.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupuRR())
                            {
                                // The RR purchase invoice is filled from the same PZ positions as
                                // the FZ branch.
                                fv.WypelnijNaPodstawiePZ(doc_pz.Pozycje, doc_pz, ParametryGrupowaniaDZ.BezKonsolidacji);
                                if (!fv.Zapisz())
                                {
                                    fv.WypiszBledy();
                                    error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    ret = fv.Dane.Id;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only the message is kept; ret stays -1 unless the exception came from disposal
                // after a successful save.
                error = ex.Message;
            }
            // -1 with an empty error means the id was not found, the document is not a PZ, or
            // zrealizuj is not FZ or RR. -1 with text means the save failed or an exception was
            // thrown.
            return ret;
        }
    }
}
