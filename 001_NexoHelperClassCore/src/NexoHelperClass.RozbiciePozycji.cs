/*
 * Splits one position of a stored document across the delivery codes in kodyDostawy and saves the
 * document, returning true only when the save succeeds. typDokumentu selects one of six branches,
 * and each follows the same order: find the record by id, open it for editing through Sfera,
 * optionally set a status, run the position breakdown, close it, recalculate if required, then
 * save. The WZ, DS and ZK branches use an IRozbiciePozycjiRozchodowe breakdown, zeroing its
 * existing rows and giving each listed code one unit. The PZ, DZ and ZD branches use an
 * IRozbiciePozycjiPrzyjeciowe breakdown, removing its first row and adding a one-unit row per
 * code. Every exception is caught, so failures surface only as false.
 */
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Narzedzia.Prywatne;
using InsERT.Moria.Sfera;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        /// <summary>
        /// Returns false when typDokumentu matches no branch, no document has id_dokumentu, the
        /// document has no positions, Zapisz fails or anything throws; each entry of kodyDostawy
        /// yields one unit on the split position.
        /// </summary>
        public static bool RozbiciePozycji(int id_dokumentu, int id_pozycji, List<string> kodyDostawy, bool zmien_status, TypDokumentuNexo typDokumentu)
        {
            // zwrot becomes true only right after a successful Zapisz, so every other path through
            // the method returns false.
            bool zwrot = false;
            try
            {
                string bledy = "";

                if (typDokumentu == TypDokumentuNexo.DokumentWZ)
                {
                    // Wszystkie().ToList() reads every WZ record and the Id match is done in
                    // memory; a null result skips the branch.
                    var wz = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Dane
                        .Wszystkie().ToList()
                        .FirstOrDefault(x => x.Id == id_dokumentu);

                    if (wz != null)
                    {
                        // This list serves only the emptiness check below; a WZ without positions
                        // is not opened or changed.
                        var pozycje = wz.Pozycje.ToList();

                        if (pozycje != null && pozycje.Count > 0)
                        {
                            // Znajdz opens the found record as an editable object; the using block
                            // disposes it on every path, including when a later step throws.
                            using (var wydanie = Sfera.PodajObiektTypu<IWydaniaZewnetrzne>().Znajdz(wz))
                            {
                                // The position is taken from the editable object rather than the
                                // record read above, so the breakdown and the save act on the same
                                // instance.
                                var pozycja = wydanie.Dane.Pozycje.ToList().Where(x => x.Id == id_pozycji).FirstOrDefault();

                                // The status is changed before the breakdown and is written by the
                                // same Zapisz call below.
                                if (zmien_status)
                                {
                                    IStatusyDokumentowDaneDomyslne statusy = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    wydanie.Dane.StatusDokumentu = statusy.Rozchod_WydanyTowar;
                                }

                                // The WZ object must implement IDokumentZRozbiciem; with as, a
                                // breakdown that is not IRozbiciePozycjiRozchodowe becomes null
                                // and the next member access throws, which ends in false.
                                IDokumentZRozbiciem documentWithBreakdown = (IDokumentZRozbiciem)wydanie;
                                IRozbiciePozycjiRozchodowe wydanieBreakdown =
                                                    documentWithBreakdown.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;

                                // This copy only fixes how many passes the zeroing loop makes.
                                List<IPozycjaRozbiciaRozchodowa> itemsFromBreakdown = wydanieBreakdown.Pozycje.ToList();

                                for (int i = 0; i < itemsFromBreakdown.Count; i++)
                                {
                                    // Each pass lists Pozycje again and indexes it, so this
                                    // depends on Pozycje enumerating in the same order every time;
                                    // rows holding 2, 1 and 4 all end at 0.
                                    wydanieBreakdown.Pozycje.ToList()[i].Ilosc = decimal.Zero;
                                }

                                // With codes A and B and rows A, B and C, rows A and B end at 1
                                // and C stays 0; a repeated code sets the same row to 1 again, and
                                // a code with no row leaves FirstOrDefault null so the assignment
                                // throws.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    wydanieBreakdown.Pozycje.Where(p => p.KodDostawy == kodyDostawy[i]).FirstOrDefault().Ilosc = decimal.One;
                                }

                                // ZakonczRozbicie closes the breakdown before the document is
                                // recalculated and saved.
                                wydanieBreakdown.ZakonczRozbicie();

                                // Przelicz runs only when the object reports WymagaPrzeliczenia,
                                // so any values changed by the breakdown are recomputed before
                                // Zapisz.
                                if (wydanie.WymagaPrzeliczenia)
                                    wydanie.Przelicz();

                                // When Zapisz returns false, WypiszBledy and Rozszerzenia.getBledy
                                // gather the messages into bledy, and zwrot stays false.
                                if (!wydanie.Zapisz())
                                {
                                    wydanie.WypiszBledy();
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    zwrot = true;
                                }
                            }
                        }

                    }
                }
                else if (typDokumentu == TypDokumentuNexo.DokumentPZ)
                {
                    // The PZ branch finds and opens the record as the WZ branch does, but its
                    // breakdown is IRozbiciePozycjiPrzyjeciowe, so rows are replaced instead of
                    // reweighted.
                    var pz = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Dane
                        .Wszystkie().ToList()
                        .FirstOrDefault(x => x.Id == id_dokumentu);

                    if (pz != null)
                    {
                        var pozycje = pz.Pozycje.ToList();

                        if (pozycje != null && pozycje.Count > 0)
                        {
                            using (var przyjecie = Sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>().Znajdz(pz))
                            {
                                var pozycja = przyjecie.Dane.Pozycje.ToList().Where(x => x.Id == id_pozycji).FirstOrDefault();

                                if (zmien_status)
                                {
                                    IStatusyDokumentowDaneDomyslne statusy = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // PZ documents take the Przychod_PrzyjetyTowar default status
                                    // when zmien_status is set.
                                    przyjecie.Dane.StatusDokumentu = statusy.Przychod_PrzyjetyTowar;
                                }

                                IDokumentZRozbiciem documentWithBreakdown = (IDokumentZRozbiciem)przyjecie;
                                // A direct cast is used here, so a breakdown of another kind
                                // throws InvalidCastException, which the outer catch turns into
                                // false.
                                IRozbiciePozycjiPrzyjeciowe przyjecieBreakdown = (IRozbiciePozycjiPrzyjeciowe)documentWithBreakdown.RozpocznijRozbicie(pozycja);

                                // First throws on an empty breakdown; only this first row is
                                // removed, and any further rows stay in place.
                                IPozycjaRozbiciaPrzyjeciowa breakdownItem = przyjecieBreakdown.Pozycje.First();
                                przyjecieBreakdown.UsunPozycje(breakdownItem);

                                // Each code gets its own new row, so codes A, A and B give three
                                // rows of 1, two of them for A; an empty kodyDostawy leaves no
                                // rows added after the removal.
                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    // DodajPozycje builds the row for the code and the result is
                                    // passed to Pozycje.Add2 before its quantities are set.
                                    breakdownItem = przyjecieBreakdown.DodajPozycje(kodyDostawy[i]);
                                    przyjecieBreakdown.Pozycje.Add2(breakdownItem);
                                    breakdownItem.Ilosc = decimal.One;
                                    // Both the row quantity and its SpecyfikacjaZrodlowa quantity
                                    // are set to 1.
                                    breakdownItem.SpecyfikacjaZrodlowa.Ilosc = decimal.One;
                                }

                                przyjecieBreakdown.ZakonczRozbicie();

                                // The same recalculation and save sequence as in the WZ branch
                                // follows the closed breakdown.
                                if (przyjecie.WymagaPrzeliczenia)
                                    przyjecie.Przelicz();

                                if (!przyjecie.Zapisz())
                                {
                                    przyjecie.WypiszBledy();
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    zwrot = true;
                                }
                            }
                        }

                    }
                }
                else if (typDokumentu == TypDokumentuNexo.DokumentDS)
                {
                    // The DS branch repeats the WZ steps on IDokumentySprzedazy, including the as
                    // cast and the index-based zeroing.
                    var ds = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Dane
                        .Wszystkie().ToList()
                        .FirstOrDefault(x => x.Id == id_dokumentu);

                    if (ds != null)
                    {
                        var pozycje = ds.Pozycje.ToList();

                        if (pozycje != null && pozycje.Count > 0)
                        {
                            using (var dokument_sprzedazy = Sfera.PodajObiektTypu<IDokumentySprzedazy>().Znajdz(ds))
                            {
                                var pozycja = dokument_sprzedazy.Dane.Pozycje.ToList().Where(x => x.Id == id_pozycji).FirstOrDefault();

                                if (zmien_status)
                                {
                                    IStatusyDokumentowDaneDomyslne statusy = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // Sales documents take the Sprzedaz_WydanoWykonano default
                                    // status when zmien_status is set.
                                    dokument_sprzedazy.Dane.StatusDokumentu = statusy.Sprzedaz_WydanoWykonano;
                                }

                                IDokumentZRozbiciem documentWithBreakdown = (IDokumentZRozbiciem)dokument_sprzedazy;
                                IRozbiciePozycjiRozchodowe rozbiciePozycjiSprzedazy =
                                    documentWithBreakdown.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;

                                List<IPozycjaRozbiciaRozchodowa> itemsFromBreakdown = rozbiciePozycjiSprzedazy.Pozycje.ToList();

                                for (int i = 0; i < itemsFromBreakdown.Count; i++)
                                {
                                    // Each row is reached by index on a fresh list, as in the WZ
                                    // branch, so all breakdown rows end at 0 before the codes are
                                    // applied.
                                    rozbiciePozycjiSprzedazy.Pozycje.ToList()[i].Ilosc = decimal.Zero;
                                }

                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    // A code without a matching row throws here and the method
                                    // returns false.
                                    rozbiciePozycjiSprzedazy.Pozycje.Where(p => p.KodDostawy == kodyDostawy[i]).FirstOrDefault().Ilosc = decimal.One;
                                }

                                rozbiciePozycjiSprzedazy.ZakonczRozbicie();

                                if (dokument_sprzedazy.WymagaPrzeliczenia)
                                    dokument_sprzedazy.Przelicz();


                                // A failed save leaves zwrot false after the errors are written
                                // out.
                                if (!dokument_sprzedazy.Zapisz())
                                {
                                    dokument_sprzedazy.WypiszBledy();
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    zwrot = true;
                                }
                            }
                        }

                    }
                }
                else if (typDokumentu == TypDokumentuNexo.DokumentDZ)
                {
                    // The DZ branch repeats the PZ steps on IDokumentyZakupu.
                    var dz = Sfera.PodajObiektTypu<IDokumentyZakupu>().Dane
                        .Wszystkie().ToList()
                        .FirstOrDefault(x => x.Id == id_dokumentu);

                    if (dz != null)
                    {
                        var pozycje = dz.Pozycje.ToList();

                        if (pozycje != null && pozycje.Count > 0)
                        {
                            using (var dokument_zakupu = Sfera.PodajObiektTypu<IDokumentyZakupu>().Znajdz(dz))
                            {
                                var pozycja = dokument_zakupu.Dane.Pozycje.ToList().Where(x => x.Id == id_pozycji).FirstOrDefault();

                                if (zmien_status)
                                {
                                    IStatusyDokumentowDaneDomyslne statusy = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // Purchase documents take the same Przychod_PrzyjetyTowar
                                    // status as PZ.
                                    dokument_zakupu.Dane.StatusDokumentu = statusy.Przychod_PrzyjetyTowar;
                                }

                                IDokumentZRozbiciem documentWithBreakdown = (IDokumentZRozbiciem)dokument_zakupu;
                                IRozbiciePozycjiPrzyjeciowe dokumentZakupuBreakdown = (IRozbiciePozycjiPrzyjeciowe)documentWithBreakdown.RozpocznijRozbicie(pozycja);

                                IPozycjaRozbiciaPrzyjeciowa breakdownItem = dokumentZakupuBreakdown.Pozycje.First();
                                // Only the first breakdown row is removed before the rows for the
                                // listed codes are added.
                                dokumentZakupuBreakdown.UsunPozycje(breakdownItem);

                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    breakdownItem = dokumentZakupuBreakdown.DodajPozycje(kodyDostawy[i]);
                                    // Every code adds a separate row, so duplicates in kodyDostawy
                                    // give duplicate rows of 1.
                                    dokumentZakupuBreakdown.Pozycje.Add2(breakdownItem);
                                    breakdownItem.Ilosc = decimal.One;
                                    breakdownItem.SpecyfikacjaZrodlowa.Ilosc = decimal.One;
                                }

                                dokumentZakupuBreakdown.ZakonczRozbicie();

                                if (dokument_zakupu.WymagaPrzeliczenia)
                                    dokument_zakupu.Przelicz();

                                // zwrot becomes true only when this save succeeds.
                                if (!dokument_zakupu.Zapisz())
                                {
                                    dokument_zakupu.WypiszBledy();
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    zwrot = true;
                                }
                            }
                        }

                    }
                }
                else if (typDokumentu == TypDokumentuNexo.DokumentZK)
                {
                    // The ZK branch follows the WZ steps on IZamowieniaOdKlientow but casts the
                    // breakdown directly.
                    var zk = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Dane
                        .Wszystkie().ToList()
                        .FirstOrDefault(x => x.Id == id_dokumentu);

                    if (zk != null)
                    {
                        var pozycje = zk.Pozycje.ToList();

                        if (pozycje != null && pozycje.Count > 0)
                        {
                            using (var zamowienie_od_klienta = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Znajdz(zk))
                            {
                                var pozycja = zamowienie_od_klienta.Dane.Pozycje.ToList().Where(x => x.Id == id_pozycji).FirstOrDefault();

                                if (zmien_status)
                                {
                                    IStatusyDokumentowDaneDomyslne statusy = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // Customer orders take the Rozchod_WydanyTowar status, the
                                    // same one used for WZ.
                                    zamowienie_od_klienta.Dane.StatusDokumentu = statusy.Rozchod_WydanyTowar;
                                }

                                IDokumentZRozbiciem documentWithBreakdown = (IDokumentZRozbiciem)zamowienie_od_klienta;
                                // A breakdown that is not IRozbiciePozycjiRozchodowe throws here
                                // and ends in false.
                                IRozbiciePozycjiRozchodowe zamowienieBreakdown = (IRozbiciePozycjiRozchodowe)documentWithBreakdown.RozpocznijRozbicie(pozycja);

                                // First throws on an empty breakdown; the row it returns is
                                // replaced inside the loop.
                                IPozycjaRozbiciaRozchodowa breakdownItem = zamowienieBreakdown.Pozycje.First();

                                // As in the WZ branch, all rows are zeroed before the listed codes
                                // are set to 1; a code with no matching row throws here.
                                foreach (var item in zamowienieBreakdown.Pozycje)
                                    item.Ilosc = decimal.Zero;

                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    // breakdownItem is reassigned to the row matching each code,
                                    // so repeating a code sets the same row to 1 again.
                                    breakdownItem = zamowienieBreakdown.Pozycje.Where(p => p.KodDostawy == kodyDostawy[i]).FirstOrDefault();
                                    breakdownItem.Ilosc = decimal.One;
                                }

                                zamowienieBreakdown.ZakonczRozbicie();

                                if (zamowienie_od_klienta.WymagaPrzeliczenia)
                                    zamowienie_od_klienta.Przelicz();

                                // The save result decides zwrot just as in the other branches.
                                if (!zamowienie_od_klienta.Zapisz())
                                {
                                    zamowienie_od_klienta.WypiszBledy();
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    zwrot = true;
                                }
                            }
                        }

                    }
                }
                else if (typDokumentu == TypDokumentuNexo.DokumentZD)
                {
                    // The ZD branch repeats the PZ steps on IZamowieniaDoDostawcow.
                    var zd = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Dane
                        .Wszystkie().ToList()
                        .FirstOrDefault(x => x.Id == id_dokumentu);

                    if (zd != null)
                    {
                        var pozycje = zd.Pozycje.ToList();

                        if (pozycje != null && pozycje.Count > 0)
                        {
                            using (var zamowienie_do_dostawcy = Sfera.PodajObiektTypu<IZamowieniaDoDostawcow>().Znajdz(zd))
                            {
                                var pozycja = zamowienie_do_dostawcy.Dane.Pozycje.ToList().Where(x => x.Id == id_pozycji).FirstOrDefault();

                                if (zmien_status)
                                {
                                    IStatusyDokumentowDaneDomyslne statusy = Sfera.PodajObiektTypu<IStatusyDokumentow>().DaneDomyslne;
                                    // Supplier orders take the Przychod_PrzyjetyTowar status when
                                    // zmien_status is set.
                                    zamowienie_do_dostawcy.Dane.StatusDokumentu = statusy.Przychod_PrzyjetyTowar;
                                }

                                IDokumentZRozbiciem documentWithBreakdown = (IDokumentZRozbiciem)zamowienie_do_dostawcy;
                                IRozbiciePozycjiPrzyjeciowe zamowienieBreakdown = (IRozbiciePozycjiPrzyjeciowe)documentWithBreakdown.RozpocznijRozbicie(pozycja);

                                IPozycjaRozbiciaPrzyjeciowa breakdownItem = zamowienieBreakdown.Pozycje.First();
                                // The first breakdown row is dropped, and the rows for the listed
                                // codes are then added one by one.
                                zamowienieBreakdown.UsunPozycje(breakdownItem);

                                for (int i = 0; i < kodyDostawy.Count; i++)
                                {
                                    breakdownItem = zamowienieBreakdown.DodajPozycje(kodyDostawy[i]);
                                    zamowienieBreakdown.Pozycje.Add2(breakdownItem);
                                    breakdownItem.Ilosc = decimal.One;
                                    // Each added row gets 1 both on itself and on its
                                    // SpecyfikacjaZrodlowa.
                                    breakdownItem.SpecyfikacjaZrodlowa.Ilosc = decimal.One;
                                }

                                zamowienieBreakdown.ZakonczRozbicie();

                                if (zamowienie_do_dostawcy.WymagaPrzeliczenia)
                                    zamowienie_do_dostawcy.Przelicz();

                                // On a failed save the errors are written out and false is
                                // returned.
                                if (!zamowienie_do_dostawcy.Zapisz())
                                {
                                    zamowienie_do_dostawcy.WypiszBledy();
                                    bledy = "Błąd zapisu pz:\n\n" + Rozszerzenia.getBledy();
                                }
                                else
                                {
                                    zwrot = true;
                                }
                            }
                        }

                    }
                }

            }
            catch { }

            // zwrot is still false here after an exception caught above, after a failed save, or
            // when no branch ran.
            return zwrot;
        }
    }
}
