/*
 * Splits one line of a stored document into delivery-code batches of one unit each, then saves the
 * document. RozbiciePozycji_LP finds the document by Id among all documents of the type picked by
 * typDokumentu, opens its business object, can set a fixed status, and starts a split on the line
 * whose LP equals iLP. Outgoing types (WZ, DS, ZK) zero every existing batch and give one unit to
 * each listed code that already has a batch. Incoming types (PZ, PW, DZ, ZD) drop the first split
 * entry and add a new one-unit entry per listed code. The split is closed, the document is
 * recalculated if it asks for it, and the result of Zapisz becomes the returned flag.
 */
using System.Linq;
using System.Collections.Generic;
using System.Security;
//Referencje Inter-Sera
using InsERT;
using InsERT.Moria.Sfera;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Dokumenty;
using InsERT.Moria.Narzedzia;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Mox.DatabaseAccess;
using InsERT.Moria.Narzedzia.Prywatne;



namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        /// <summary>
        /// Returns true only when the chosen document was split and saved; every other outcome
        /// returns false. That includes an unknown type, a missing document, a document with no
        /// lines, a failed save or any exception. kodyDostawy gives both which batches are used and
        /// how many units: each entry adds exactly one unit. So ["A","B","C"] gives three one-unit
        /// batches, and the line's quantity is not passed in anywhere. zmien_status only changes
        /// the status on the object that is later saved, so it persists only if Zapisz succeeds.
        /// </summary>
        public static bool RozbiciePozycji_LP(int id_dokumentu, int iLP, List<string> kodyDostawy, bool zmien_status, TypDokumentuNexo typDokumentu)
        {
            // Stays false unless a branch reaches a successful Zapisz. The catch block leaves it
            // untouched, so an exception always ends in false.
            bool wykonano = false;
            try
            {

                // Collects the save-error text when Zapisz fails. It is only assigned and is never
                // part of the return value.
                string bledy = "";
                // Each value of typDokumentu has its own branch. Any value not listed falls
                // through with no work done, and the method returns false.
                if (typDokumentu == TypDokumentuNexo.DokumentWZ)
                {
                    // Wszystkie().ToList() loads every WZ document into memory before filtering by
                    // Id. The cost of this lookup grows with the number of stored documents, not
                    // with the size of this one.
                    DokumentWZ dokumentWZ = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Dane.Wszystkie().ToList()
                    .Where(x => x.Id == id_dokumentu)
                    .FirstOrDefault();

                    PozycjaDokumentu docPozycje = dokumentWZ.Pozycje.Where(x => x.LP == iLP).FirstOrDefault();

                    if (dokumentWZ != null)
                    {
                        // A document with no lines stops here, and false is returned without
                        // opening the business object.
                        List<PozycjaDokumentu> lp = dokumentWZ.Pozycje.ToList();
                        if (lp != null && lp.Count > 0)
                        {
                            // The using disposes the business object on every exit, including when
                            // an exception leaves the split unfinished, so no object outlives the
                            // call.
                            using (IWydanieZewnetrzne wzObj = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Znajdz(dokumentWZ))
                            {
                                // The line is taken from the opened object's Dane, not from
                                // dokumentWZ, so the split works on the instance that Zapisz will
                                // save. If several lines share the same LP, the first one wins.
                                PozycjaDokumentu pozycja = wzObj.Dane.Pozycje.ToList().Where(x => x.LP == iLP).FirstOrDefault();

                                if (zmien_status)
                                {
                                    var stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // Outgoing warehouse documents get Rozchod_WydanyTowar from
                                    // the default status set. It is set before the split, so a
                                    // later failure simply discards it with the unsaved object.
                                    wzObj.Dane.StatusDokumentu = stat.Rozchod_WydanyTowar;
                                }

                                // The explicit cast throws if the object cannot be split. The
                                // outer catch turns that into false.
                                IDokumentZRozbiciem wzZrozbiciem = (IDokumentZRozbiciem)wzObj;

                                // With as, a split that is not outgoing becomes null, and the next
                                // line then throws. The result is false either way.
                                IRozbiciePozycjiRozchodowe rozbiciePozycjiRozchodowe = wzZrozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;

                                List<IPozycjaRozbiciaRozchodowa> pozycjeRozbić = rozbiciePozycjiRozchodowe.Pozycje.ToList();

                                // Re-enumerates Pozycje on each pass and indexes it by ip, so it
                                // relies on the split returning its batches in the same order
                                // every time. The count comes from the snapshot taken just above.
                                for (int ip = 0; ip < pozycjeRozbić.Count; ip++)
                                {
                                    rozbiciePozycjiRozchodowe.Pozycje.ToList()[ip].Ilosc = 0;
                                }

                                // Example: batches A=2, B=5, X=1 with codes ["A","B"] end as A=1,
                                // B=1, X=0. A code listed twice still leaves its batch at 1, not
                                // 2. An empty list leaves every batch at zero. A code with no
                                // batch makes FirstOrDefault return null, the assignment throws,
                                // and Zapisz is never reached.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    rozbiciePozycjiRozchodowe.Pozycje.Where(p => p.KodDostawy == kodyDostawy[i]).FirstOrDefault().Ilosc = 1;
                                }

                                // Must follow all quantity changes, because the split is applied
                                // to the document only when it is closed. Recalculation and saving
                                // below depend on it.
                                rozbiciePozycjiRozchodowe.ZakonczRozbicie();

                                // Recalculation runs after the split is closed and before Zapisz,
                                // so whatever the split left for recalculation is done before
                                // saving.
                                if (wzObj.WymagaPrzeliczenia) wzObj.Przelicz();

                                // On a failed save the object's errors go through
                                // Rozszerzenia.WypiszBledy, and their text is read back with
                                // getBledy. wykonano stays false.
                                if (!wzObj.Zapisz())
                                {
                                    Rozszerzenia.WypiszBledy(wzObj);
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    wykonano = true;
                                }
                            }
                        }
                    }
                }
                else if (typDokumentu == TypDokumentuNexo.DokumentPZ)
                {
                    // Same in-memory lookup by Id as in the WZ branch, over all PZ documents.
                    DokumentPZ dokumentPZ = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Dane.Wszystkie().ToList()
                    .Where(x => x.Id == id_dokumentu)
                    .FirstOrDefault();

                    PozycjaDokumentu docPozycje = dokumentPZ.Pozycje.Where(x => x.LP == iLP).FirstOrDefault();

                    if (dokumentPZ != null)
                    {
                        List<PozycjaDokumentu> lp = dokumentPZ.Pozycje.ToList();
                        if (lp != null && lp.Count > 0)
                        {
                            // Opens the PZ business object from the found record. The using scope
                            // guarantees disposal as in the WZ branch.
                            using (IPrzyjecieZewnetrzne pzObj = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Znajdz(dokumentPZ))
                            {
                                PozycjaDokumentu pozycja = pzObj.Dane.Pozycje.ToList().Where(x => x.LP == iLP).FirstOrDefault();

                                if (zmien_status)
                                {
                                    var stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // Incoming documents get Przychod_PrzyjetyTowar. The PW, DZ
                                    // and ZD branches set the same status.
                                    pzObj.Dane.StatusDokumentu = stat.Przychod_PrzyjetyTowar;
                                }

                                IDokumentZRozbiciem pzZrozbiciem = (IDokumentZRozbiciem)pzObj;

                                // Incoming documents use IRozbiciePozycjiPrzyjeciowe. Batches are
                                // built from the listed codes here, not picked from batches that
                                // already exist.
                                IRozbiciePozycjiPrzyjeciowe rozbiciePozycjiPrzychodowe = (IRozbiciePozycjiPrzyjeciowe)pzZrozbiciem.RozpocznijRozbicie(pozycja);

                                // First() throws if the split has no entries, which ends in false.
                                // The first entry is removed before any new ones are added, so it
                                // is not counted in the result.
                                IPozycjaRozbiciaPrzyjeciowa pusta = rozbiciePozycjiPrzychodowe.Pozycje.First();
                                rozbiciePozycjiPrzychodowe.UsunPozycje(pusta);

                                // Example: ["A","B"] gives two new entries, A and B, with one unit
                                // each. A duplicate code gives two separate one-unit entries. An
                                // empty list leaves the split with no entries before
                                // ZakonczRozbicie.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    // Each entry is created by DodajPozycje for its code and then
                                    // passed to Pozycje.Add2. Its quantity is set only after that.
                                    pusta = rozbiciePozycjiPrzychodowe.DodajPozycje(kodyDostawy[i]);
                                    rozbiciePozycjiPrzychodowe.Pozycje.Add2(pusta);
                                    pusta.Ilosc = 1;
                                    // Sets the source specification's quantity along with the
                                    // entry's own, so both read one unit.
                                    pusta.SpecyfikacjaZrodlowa.Ilosc = 1;
                                }

                                // Closes the incoming split. As in the WZ branch, recalculation
                                // and saving depend on this step.
                                rozbiciePozycjiPrzychodowe.ZakonczRozbicie();

                                if (pzObj.WymagaPrzeliczenia) pzObj.Przelicz();

                                if (!pzObj.Zapisz())
                                {
                                    Rozszerzenia.WypiszBledy(pzObj);
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    wykonano = true;
                                }
                            }
                        }
                    }
                    

                }
                else if (typDokumentu == TypDokumentuNexo.DokumentPW)
                {

                    // PW follows the PZ path step for step: same lookup, same status and the same
                    // remove-then-add split.
                    DokumentPW dokumentPW = Sfera.PodajObiektTypu<IPrzychodyWewnetrzne>().Dane.Wszystkie().ToList()
                    .Where(x => x.Id == id_dokumentu)
                    .FirstOrDefault();

                    PozycjaDokumentu docPozycje = dokumentPW.Pozycje.Where(x => x.LP == iLP).FirstOrDefault();

                    if (dokumentPW != null)
                    {
                        List<PozycjaDokumentu> lp = dokumentPW.Pozycje.ToList();
                        if (lp != null && lp.Count > 0)
                        {
                            using (IPrzychodWewnetrzny pwObj = Sfera.PodajObiektTypu<IPrzychodyWewnetrzne>().Znajdz(dokumentPW))
                            {
                                PozycjaDokumentu pozycja = pwObj.Dane.Pozycje.ToList().Where(x => x.LP == iLP).FirstOrDefault();

                                if (zmien_status)
                                {
                                    var stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    pwObj.Dane.StatusDokumentu = stat.Przychod_PrzyjetyTowar;
                                }

                                IDokumentZRozbiciem pwZrozbiciem = (IDokumentZRozbiciem)pwObj;

                                // Same incoming-split cast as in PZ. If the split is of a
                                // different kind, this throws and the method returns false.
                                IRozbiciePozycjiPrzyjeciowe rozbiciePozycjiPrzychodowe = (IRozbiciePozycjiPrzyjeciowe)pwZrozbiciem.RozpocznijRozbicie(pozycja);

                                // Throws on an empty split, as in PZ. The removed first entry does
                                // not count in the result.
                                IPozycjaRozbiciaPrzyjeciowa pusta = rozbiciePozycjiPrzychodowe.Pozycje.First();
                                rozbiciePozycjiPrzychodowe.UsunPozycje(pusta);

                                // Adds one one-unit entry per listed code, duplicates included,
                                // exactly as in the PZ branch.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    pusta = rozbiciePozycjiPrzychodowe.DodajPozycje(kodyDostawy[i]);
                                    rozbiciePozycjiPrzychodowe.Pozycje.Add2(pusta);
                                    pusta.Ilosc = 1;
                                    pusta.SpecyfikacjaZrodlowa.Ilosc = 1;
                                }

                                rozbiciePozycjiPrzychodowe.ZakonczRozbicie();

                                if (pwObj.WymagaPrzeliczenia) pwObj.Przelicz();

                                // The save result alone decides wykonano for PW.
                                if (!pwObj.Zapisz())
                                {
                                    Rozszerzenia.WypiszBledy(pwObj);
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    wykonano = true;
                                }
                            }
                        }
                    }
                }
                else if (typDokumentu == TypDokumentuNexo.DokumentDS)
                {
                    // DS follows the outgoing path of the WZ branch, over all sales documents
                    // loaded in memory.
                    DokumentDS dokumentDS = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Dane.Wszystkie().ToList()
                    .Where(x => x.Id == id_dokumentu)
                    .FirstOrDefault();

                    PozycjaDokumentu docPozycje = dokumentDS.Pozycje.Where(x => x.LP == iLP).FirstOrDefault();

                    if (dokumentDS != null)
                    {
                        List<PozycjaDokumentu> lp = dokumentDS.Pozycje.ToList();
                        if (lp != null && lp.Count > 0)
                        {
                            using (IDokumentSprzedazy dsObj = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Znajdz(dokumentDS))
                            {
                                PozycjaDokumentu pozycja = dsObj.Dane.Pozycje.ToList().Where(x => x.LP == iLP).FirstOrDefault();

                                if (zmien_status)
                                {
                                    var stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // Sales documents get Sprzedaz_WydanoWykonano, the only branch
                                    // that uses this status.
                                    dsObj.Dane.StatusDokumentu = stat.Sprzedaz_WydanoWykonano;
                                }

                                IDokumentZRozbiciem dsZrozbiciem = (IDokumentZRozbiciem)dsObj;

                                // As in WZ, a split that is not outgoing becomes null here, throws
                                // on the next line and ends in false.
                                IRozbiciePozycjiRozchodowe rozbiciePozycjiRozchodowe = dsZrozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;

                                List<IPozycjaRozbiciaRozchodowa> pozycjeRozbić = rozbiciePozycjiRozchodowe.Pozycje.ToList();

                                for (int ip = 0; ip < pozycjeRozbić.Count; ip++)
                                {
                                    rozbiciePozycjiRozchodowe.Pozycje.ToList()[ip].Ilosc = 0;
                                }

                                // Picks existing batches by code, as in WZ: listed codes get one
                                // unit, unlisted ones stay at zero, and a missing code throws.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    rozbiciePozycjiRozchodowe.Pozycje.Where(p => p.KodDostawy == kodyDostawy[i]).FirstOrDefault().Ilosc = 1;
                                }

                                rozbiciePozycjiRozchodowe.ZakonczRozbicie();

                                if (dsObj.WymagaPrzeliczenia) dsObj.Przelicz();

                                // For DS, as elsewhere, only a successful save returns true.
                                if (!dsObj.Zapisz())
                                {
                                    Rozszerzenia.WypiszBledy(dsObj);
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    wykonano = true;
                                }
                            }
                        }
                    }

                }
                else if (typDokumentu == TypDokumentuNexo.DokumentDZ)
                {
                    // DZ follows the incoming path of the PZ branch, over all purchase documents.
                    DokumentDZ dokumentDZ = Sfera.PodajObiektTypu<IDokumentyZakupu>().Dane.Wszystkie().ToList()
                    .Where(x => x.Id == id_dokumentu)
                    .FirstOrDefault();

                    PozycjaDokumentu docPozycje = dokumentDZ.Pozycje.Where(x => x.LP == iLP).FirstOrDefault();

                    if (dokumentDZ != null)
                    {
                        List<PozycjaDokumentu> lp = dokumentDZ.Pozycje.ToList();
                        if (lp != null && lp.Count > 0)
                        {
                            using (IDokumentZakupu dzObj = Sfera.PodajObiektTypu<IDokumentyZakupu>().Znajdz(dokumentDZ))
                            {
                                PozycjaDokumentu pozycja = dzObj.Dane.Pozycje.ToList().Where(x => x.LP == iLP).FirstOrDefault();

                                if (zmien_status)
                                {
                                    var stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    dzObj.Dane.StatusDokumentu = stat.Przychod_PrzyjetyTowar;
                                }

                                IDokumentZRozbiciem dzZrozbiciem = (IDokumentZRozbiciem)dzObj;

                                // Same explicit cast to the incoming split as in PZ.
                                IRozbiciePozycjiPrzyjeciowe rozbiciePozycjiPrzychodowe = (IRozbiciePozycjiPrzyjeciowe)dzZrozbiciem.RozpocznijRozbicie(pozycja);

                                // Removes the first split entry before adding the listed codes. An
                                // empty split throws and returns false.
                                IPozycjaRozbiciaPrzyjeciowa pusta = rozbiciePozycjiPrzychodowe.Pozycje.First();
                                rozbiciePozycjiPrzychodowe.UsunPozycje(pusta);

                                // One new one-unit entry per code, so the line ends up with as
                                // many units as there are list entries.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    pusta = rozbiciePozycjiPrzychodowe.DodajPozycje(kodyDostawy[i]);
                                    rozbiciePozycjiPrzychodowe.Pozycje.Add2(pusta);
                                    pusta.Ilosc = 1;
                                    pusta.SpecyfikacjaZrodlowa.Ilosc = 1;
                                }

                                rozbiciePozycjiPrzychodowe.ZakonczRozbicie();

                                if (dzObj.WymagaPrzeliczenia) dzObj.Przelicz();

                                // The save result alone decides wykonano for DZ.
                                if (!dzObj.Zapisz())
                                {
                                    Rozszerzenia.WypiszBledy(dzObj);
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    wykonano = true;
                                }
                            }
                        }
                    }

                }
                else if (typDokumentu == TypDokumentuNexo.DokumentZK)
                {

                    // ZK takes the outgoing path, but with an explicit cast below. A split of the
                    // wrong kind throws InvalidCastException here instead of producing null.
                    DokumentZK dokumentZK = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Dane.Wszystkie().ToList()
                    .Where(x => x.Id == id_dokumentu)
                    .FirstOrDefault();

                    PozycjaDokumentu docPozycje = dokumentZK.Pozycje.Where(x => x.LP == iLP).FirstOrDefault();

                    if (dokumentZK != null)
                    {
                        List<PozycjaDokumentu> lp = dokumentZK.Pozycje.ToList();
                        if (lp != null && lp.Count > 0)
                        {
                            using (IZamowienieOdKlienta zkObj = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Znajdz(dokumentZK))
                            {
                                PozycjaDokumentu pozycja = zkObj.Dane.Pozycje.ToList().Where(x => x.LP == iLP).FirstOrDefault();

                                if (zmien_status)
                                {
                                    var stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // Sets the same status as WZ, Rozchod_WydanyTowar.
                                    zkObj.Dane.StatusDokumentu = stat.Rozchod_WydanyTowar;
                                }

                                IDokumentZRozbiciem zkZrozbiciem = (IDokumentZRozbiciem)zkObj;

                                IRozbiciePozycjiRozchodowe rozbiciePozycjiRozchodowe = (IRozbiciePozycjiRozchodowe)zkZrozbiciem.RozpocznijRozbicie(pozycja);

                                // First() throws on an empty split, so ZK needs at least one
                                // batch. The value is overwritten by the loop below.
                                IPozycjaRozbiciaRozchodowa pusta = rozbiciePozycjiRozchodowe.Pozycje.First();

                                // As for WZ: every batch is zeroed, then each listed code gets one
                                // unit; a code without an existing batch throws.
                                foreach (var poz in rozbiciePozycjiRozchodowe.Pozycje)
                                    poz.Ilosc = 0;

                                // The example from the WZ branch holds here too: batches A=2, B=5
                                // with ["A"] end as A=1, B=0.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    pusta = rozbiciePozycjiRozchodowe.Pozycje.Where(p => p.KodDostawy == kodyDostawy[i]).FirstOrDefault();
                                    pusta.Ilosc = 1;
                                }

                                rozbiciePozycjiRozchodowe.ZakonczRozbicie();

                                if (zkObj.WymagaPrzeliczenia) zkObj.Przelicz();

                                if (zkObj.WymagaPrzeliczenia) zkObj.Przelicz();

                                // The save result alone decides wykonano for ZK.
                                if (!zkObj.Zapisz())
                                {
                                    Rozszerzenia.WypiszBledy(zkObj);
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    wykonano = true;
                                }
                            }
                        }
                    }

                }
                else if (typDokumentu == TypDokumentuNexo.DokumentZD)
                {
                    // ZD follows the incoming path of the PZ branch, over all orders to suppliers.
                    DokumentZD dokumentZD = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane.Wszystkie().ToList()
                    .Where(x => x.Id == id_dokumentu)
                    .FirstOrDefault();

                    PozycjaDokumentu docPozycje = dokumentZD.Pozycje.Where(x => x.LP == iLP).FirstOrDefault();

                    if (dokumentZD != null)
                    {
                        List<PozycjaDokumentu> lp = dokumentZD.Pozycje.ToList();
                        if (lp != null && lp.Count > 0)
                        {
                            using (IZamowienieDoDostawcy zdObj = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Znajdz(dokumentZD))
                            {
                                PozycjaDokumentu pozycja = zdObj.Dane.Pozycje.ToList().Where(x => x.LP == iLP).FirstOrDefault();

                                if (zmien_status)
                                {
                                    var stat = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    zdObj.Dane.StatusDokumentu = stat.Przychod_PrzyjetyTowar;
                                }

                                IDokumentZRozbiciem zdZrozbiciem = (IDokumentZRozbiciem)zdObj;

                                IRozbiciePozycjiPrzyjeciowe rozbiciePozycjiPrzychodowe = (IRozbiciePozycjiPrzyjeciowe)zdZrozbiciem.RozpocznijRozbicie(pozycja);

                                // Removes the first split entry before adding the listed codes. An
                                // empty split throws and returns false.
                                IPozycjaRozbiciaPrzyjeciowa pusta = rozbiciePozycjiPrzychodowe.Pozycje.First();
                                rozbiciePozycjiPrzychodowe.UsunPozycje(pusta);

                                // Adds one one-unit entry per code, duplicates included.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    pusta = rozbiciePozycjiPrzychodowe.DodajPozycje(kodyDostawy[i]);
                                    rozbiciePozycjiPrzychodowe.Pozycje.Add2(pusta);
                                    pusta.Ilosc = 1;
                                    pusta.SpecyfikacjaZrodlowa.Ilosc = 1;
                                }

                                rozbiciePozycjiPrzychodowe.ZakonczRozbicie();

                                if (zdObj.WymagaPrzeliczenia) zdObj.Przelicz();

                                // The save result alone decides wykonano for ZD.
                                if (!zdObj.Zapisz())
                                {
                                    Rozszerzenia.WypiszBledy(zdObj);
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    wykonano = true;
                                }
                            }
                        }
                    }

                }

            }
            catch
            {
            }
            // Reached after any branch or after the empty catch. An exception anywhere, such as a
            // missing document, a missing code or a failed cast, returns false, and the caller
            // gets no detail about the cause.
            return wykonano;
        }
    }
}
