/*
 * Creates a follow-up document from an existing order and returns the new document's id, or -1.
 * Both methods take the same path. They look the id up among all documents, then look it up again
 * as an order of the expected kind, and the ZrealizujJako value picks which document service is
 * created. Each service is filled from the order, saved and disposed by its using block. On a
 * failed save, the service's errors are written out and collected into the error text. The two
 * methods share no state beyond the Sfera object they both call.
 */
using System;
using System.Linq;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;


namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        /// <summary>
        /// ZrealizujZKJako_RetID - Zrealizuj zamówienie od Klienta na dokument FS, PA, PAi, WZ, WZv, RW.
        /// </summary>
        public static int ZrealizujZKJako_RetID(int id_dokumentu, ZrealizujJako zrealizuj, out string error)
        {
            // Inicjujemy zmienne.
            int ret = -1;
            // The error text starts empty and is only filled when a save fails or an exception is
            // caught below. A missing document, an id that is not a customer order or an
            // unhandled value of zrealizuj return -1 with an empty error. Callers should test the
            // returned id rather than the error text.
            error = "";
            // Wyszukaj dokument.
            try
            {


                var dokument = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                // The customer-order query only runs when some document of any kind has this id.
                if (dokument != null)
                {
                    // Pobierz obiekt dokumentu ZK
                    DokumentZK zk = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Dane.Wszystkie().Where(x => x.Id == dokument.Id).FirstOrDefault();
                    // A document that exists but is of another kind leaves zk null, so every case
                    // is skipped.
                    if (zk != null)
                    {
                        // Each case creates a different document service but runs the same fill,
                        // save and read-id steps. FS, PA, PAi and RW pass
                        // ParametryGrupowaniaDS.BezKonsolidacji, while the WZ and WZv fills take
                        // no grouping argument. Values meant for supplier orders, such as FZ or
                        // PZ, match no case here.
                        switch (zrealizuj)
                        {
                            //===================================
                            // Zrealizowano FS
                            case ZrealizujJako.FS:
                                // The using block disposes this service when the case ends,
                                // whether the save succeeded or failed.
                                using (var srv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzFaktureSprzedazy())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZK(zk.Pozycje, zk, ParametryGrupowaniaDS.BezKonsolidacji);
                                    // When Zapisz returns false, ret stays -1 and only error
                                    // carries the reason.
                                    if (!srv.Zapisz())
                                    {
                                        // WypiszBledy is called before Rozszerzenia.getBledy is
                                        // read, and this order is kept in every case of both
                                        // methods.
                                        srv.WypiszBledy();
                                        // The resulting text is the fixed prefix, two newlines,
                                        // then whatever getBledy returns.
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        // The new document's id is read inside the using block,
                                        // before the service is disposed, and becomes the return
                                        // value.
                                        ret = srv.Dane.Id;
                                    }
                                }
                                // Leaving the switch takes control past the try block to the
                                // return of ret.
                                break;

                            //===================================
                            // Zrealizowano PA
                            case ZrealizujJako.PA:
                                // These are the same steps as the FS case, but with the service
                                // from UtworzParagon.
                                using (var srv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagon())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZK(zk.Pozycje, zk, ParametryGrupowaniaDS.BezKonsolidacji);
                                    // Failure handling here and in each later case matches the FS
                                    // case.
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;

                            //===================================
                            // Zrealizowano PAi
                            case ZrealizujJako.PAi:
                                // These are the same steps again, with the service from
                                // UtworzParagonImienny.
                                using (var srv = Sfera.PodajObiektTypu<IDokumentySprzedazy>().UtworzParagonImienny())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZK(zk.Pozycje, zk, ParametryGrupowaniaDS.BezKonsolidacji);
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;

                            //===================================
                            // Zrealizowano WZ
                            case ZrealizujJako.WZ:
                                // The WZ service comes from IWydaniaZewnetrzne rather than
                                // IDokumentySprzedazy. Its WypelnijNaPodstawieZK call takes only
                                // the positions and the order, with no grouping parameter.
                                using (var srv = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().UtworzWydanieZewnetrzne())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZK(zk.Pozycje, zk);
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                // At this point ret holds the WZ id only if Zapisz succeeded;
                                // otherwise it is still -1.
                                break;

                            //===================================
                            // Zrealizowano WZv
                            case ZrealizujJako.WZv:
                                // Pobierz obiekt WZ
                                using (var srv = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().UtworzWydanieZewnetrzneVAT())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZK(zk.Pozycje, zk);
                                    // WZv differs from WZ only in the service created by
                                    // UtworzWydanieZewnetrzneVAT.
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;

                            //===================================
                            // Zrealizowano RW
                            case ZrealizujJako.RW:
                                // RW is the only value handled by both methods; here it is filled
                                // from the customer order's positions.
                                using (var srv = Sfera.PodajObiektTypu<IRozchodyWewnetrzne>().Utworz())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZK(zk.Pozycje, zk, ParametryGrupowaniaDS.BezKonsolidacji);
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception e) { error = e.Message; }
            // Zwróć wynik.
            return ret;
        }


        /// <summary>
        /// ZrealizujZDJako_RetID - Zrealizuj zamówienie do Dostawcy na dokument FZ, RR, PZ, PW, PZv, RW.
        /// </summary>
        public static int ZrealizujZDJako_RetID(int id_dokumentu, ZrealizujJako zrealizuj, out string error)
        {
            // Inicjujemy zmienne.
            int ret = -1;
            // As in the customer-order method, -1 with an empty error covers a missing document, a
            // non-supplier order and an unhandled value; an exception caught below fills error.
            error = "";
            // Wyszukaj dokument.
            try
            {

                // This is the same first lookup as in the customer-order method, so a document of
                // any kind with this id passes this step.
                var dokument = Sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().ToList().Where(x => x.Id == id_dokumentu).FirstOrDefault();
                if (dokument != null)
                {
                    // Pobierz obiekt dokumentu ZD
                    DokumentZD zd = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane.Wszystkie().Where(x => x.Id == dokument.Id).FirstOrDefault();
                    // Lzd holds, as a list, every supplier order whose id matches. The FZ and RR
                    // cases pass it as the source orders, whereas PZ, PW, PZv and RW pass
                    // zd.Pozycje, the positions of the single order zd.
                    var Lzd = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane.Wszystkie().Where(x => x.Id == dokument.Id).ToList();
                    // Only zd is checked. Lzd has already been built by this point, even when zd
                    // is null.
                    if (zd != null)
                    {
                        // The grouping argument follows the service type: ParametryGrupowaniaDZ
                        // for FZ and RR, ParametryGrupowaniaPrzyjec for PZ, PW and PZv, and
                        // ParametryGrupowaniaDS for RW. Customer-order values such as FS or WZ
                        // match no case here.
                        switch (zrealizuj)
                        {
                            //===================================
                            // Zrealizowano FZ
                            case ZrealizujJako.FZ:
                                // The service from UtworzFaktureZakupu is filled from the list Lzd
                                // together with zd.
                                using (var srv = Sfera.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupu())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZD(Lzd, zd, ParametryGrupowaniaDZ.BezKonsolidacji);
                                    // As in every case, a false result from Zapisz leaves ret at
                                    // -1 and fills error.
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        // As in the customer-order method, the saved document's id
                                        // is read before disposal and returned.
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;

                            //===================================
                            // Zrealizowano RR
                            case ZrealizujJako.RR:
                                // RR uses the same fill as FZ, with the service from
                                // UtworzFaktureZakupuRR.
                                using (var srv = Sfera.PodajObiektTypu<IDokumentyZakupu>().UtworzFaktureZakupuRR())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZD(Lzd, zd, ParametryGrupowaniaDZ.BezKonsolidacji);
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;

                            //===================================
                            // Zrealizowano PZ
                            case ZrealizujJako.PZ:
                                // From here on, the fill takes the order's positions instead of
                                // Lzd, with ParametryGrupowaniaPrzyjec.BezKonsolidacji.
                                using (var srv = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().UtworzPrzyjecieZewnetrzne())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZD(zd.Pozycje, zd, ParametryGrupowaniaPrzyjec.BezKonsolidacji);
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;


                            //===================================
                            // Zrealizowano PW
                            case ZrealizujJako.PW:
                                // PW comes from IPrzychodyWewnetrzne and its plain Utworz method,
                                // yet it is filled the same way as PZ.
                                using (var srv = Sfera.PodajObiektTypu<IPrzychodyWewnetrzne>().Utworz())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZD(zd.Pozycje, zd, ParametryGrupowaniaPrzyjec.BezKonsolidacji);
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;

                            //===================================
                            // Zrealizowano PZv
                            case ZrealizujJako.PZv:
                                // PZv differs from PZ only in the service from
                                // UtworzPrzyjecieZewnetrzneVAT.
                                using (var srv = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().UtworzPrzyjecieZewnetrzneVAT())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZD(zd.Pozycje, zd, ParametryGrupowaniaPrzyjec.BezKonsolidacji);
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                break;

                            //===================================
                            // Zrealizowano RW
                            case ZrealizujJako.RW:
                                // This is the same IRozchodyWewnetrzne service as the RW case of
                                // the customer-order method, filled here through
                                // WypelnijNaPodstawieZD with the supplier order's positions.
                                using (var srv = Sfera.PodajObiektTypu<IRozchodyWewnetrzne>().Utworz())
                                {
                                    // Realizuj dokument
                                    srv.WypelnijNaPodstawieZD(zd.Pozycje, zd, ParametryGrupowaniaDS.BezKonsolidacji);
                                    // A failed save leaves ret at -1, as in every other case.
                                    if (!srv.Zapisz())
                                    {
                                        srv.WypiszBledy();
                                        error = "Błąd zapisu :\n\n" + Rozszerzenia.getBledy();
                                    }
                                    else
                                    {
                                        ret = srv.Dane.Id;
                                    }
                                }
                                // After the last case, control leaves the try block and the
                                // current ret is returned. An exception anywhere inside, from a
                                // lookup, a fill or a save, goes to the catch, which overwrites
                                // error with its message.
                                break;
                        }
                    }
                }
            }
            catch (Exception e) { error = e.Message; }
            // Zwróć wynik.
            return ret;
        }
    }
}
