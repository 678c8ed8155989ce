/*
 * Imports stock levels from an Excel table into nexo as internal receipt documents, one per
 * warehouse. ZapiszStan numbers the rows, sorts them by warehouse and reads each row twice: once
 * into an item of the warehouse's DokumentPW, once into a delivery-code record. It then pairs
 * items with records by symbol, so the first item of each symbol carries all that symbol's
 * delivery rows. For each warehouse it creates a document through the Sfera handle and finds each
 * item's assortment with the search flags in Parametry. It adds plain, split or one-off service
 * lines and saves after each item, reporting through Wynik, the two counters and StatusAction.
 */
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Sfera;
using System;
using System.Collections.Generic;
using i_ImpExl2nexo.ViewModelsStany;
using i_ImpExl2nexo.ViewsStany;
using System.Data;
using System.Linq;
using NexoHelperClass.Core;
using DokumentPW = i_ImpExl2nexo.ViewModelsStany.DokumentPW;

namespace i_ImpExl2nexo.ModelsStany
{
    /// <summary>
    /// Shares its import state through static members, so only one run fits at a time. Each
    /// ZapiszStan call resets the counters and rebinds StatusAction, but Wynik keeps its last text
    /// until a new message is written.
    /// </summary>
    static public class OperacjeNexoStany
    {
        /// <summary>
        /// Fired after each change of Wynik or the counters. ZapiszStan binds it to
        /// AktualizujStatus of the page named by typ before any row is read.
        /// </summary>
        public static System.Action StatusAction { get; set; }


        /// <summary>
        /// Counts rows that became document lines. A failed save gives the current item's share
        /// back to iIlePominieto.
        /// </summary>
        public static int iIleWczytano = 0;
        public static int iIlePominieto = 0;
        /// <summary>
        /// Holds the latest status message. Each row replaces it rather than appending, and "OK" is
        /// added after a successful line.
        /// </summary>
        public static string Wynik = "";

        /// <summary>
        /// Returns false when a document or an item of it failed, true otherwise. Per-row results
        /// reach the user only through Wynik, the counters and StatusAction, and sWynik always
        /// comes back empty. ilewierszy must not exceed dt.Rows.Count, or the indexing into
        /// dt.Rows throws.
        /// </summary>
        public static bool ZapiszStan(DataTable dt, bool bAktualizowac, int ilewierszy, out string sWynik, PageFinishStany_ViewModel pageFinish_ViewModel, PageChooseFileExcelStany_ViewModel pageChooseFileExcel_ViewModel, string typ)
        {
            iIleWczytano = 0;
            iIlePominieto = 0;
            // Only the view model named by typ is touched, so the other argument may be null.
            if (typ == "PageChooseFileExcel")
            {
                StatusAction = new System.Action(pageChooseFileExcel_ViewModel.AktualizujStatus);
            }
            else
            {
                StatusAction = new System.Action(pageFinish_ViewModel.AktualizujStatus);
            }
            sWynik = "";
            bool bWynik = true;
            // Every nexo object below comes from this one Sfera handle held by NexoHelperClass.
            Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;


            string sWyszukujPo = "";
            string magazyn = "";
            string sName = "";
            decimal dIlosc = decimal.Zero;
            string sJM = "";
            string sSymbol = "";
            string sKkreskowy = "";
            decimal decCena = decimal.Zero;
            decimal decWartosc = decimal.Zero;
            string sTermWazn = "";
            string sOpisDostawy = "";
            string ostatniMagazyn = "";
            // iLP receives the 1-based LP written before the sort and appears in messages as the
            // row number.
            int iLP = 0;
            string sKoddostawy = "";
            // The three search flags and the one-off-service option are read from this shared
            // instance.
            ParametryClassStany Parametry = PropertyMappingStany.Parametry;

            // Two separate assortment objects are used. asortymenty serves the symbol search;
            // asortymenty1 serves the barcode and name searches over its full list.
            IAsortymenty asortymenty = uchwyt.PodajObiektTypu<IAsortymenty>();
            IAsortymenty asortymenty1 = uchwyt.PodajObiektTypu<IAsortymenty>();
            IJednostkiMiar jednostkimiar = uchwyt.PodajObiektTypu<IJednostkiMiar>();
            List<DokumentPW> dokumentyPW = new List<DokumentPW>();
            List<string> magazyny = new List<string>();

            // Default settings for internal receipts; every document created below starts from
            // them.
            var konfiguracja = uchwyt.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.PrzychodWewnetrzny;

            //Ustaw index dla tabeli z danymi
            NadanieIndeksuTabeli(dt, ilewierszy);
            //Posortuj tabelę po Magazynie desc  
            // A column of warehouse Ids comes from Excel as numbers, so the cell is sorted as its text.
            dt = dt.AsEnumerable().OrderByDescending(r => Convert.ToString(r["Magazyn"])).CopyToDataTable();

            List<Towar> towary = new List<Towar>();
            // Gets one record per row, in sorted order, kept apart from the items and matched to
            // them later by warehouse and symbol.
            List<KodDostawy> kodyDostaw = new List<KodDostawy>();
            // The row variables live outside the loop, so each row first resets the numbers: a cell
            // that is empty or fails to convert leaves zero, not the previous row's value.
            for (int i = 0; i < ilewierszy; i++)
            {
                dIlosc = decimal.Zero;
                decCena = decimal.Zero;
                decWartosc = decimal.Zero;
                iLP = 0;
                #region Przypisywanie wartości z pliku excel
                // Each cell is read in its own try, so a missing column or bad value loses only
                // that field. Unlike the numbers reset above, a string field that fails keeps the
                // previous row's value.
                try
                {
                    // This value is later matched as a symbol, a basic barcode or a name,
                    // depending on the flags.
                    sWyszukujPo = Convert.ToString(dt.Rows[i]["WyszukiwaniePo"]);
                }
                catch
                {
                }
                try
                {
                    magazyn = Convert.ToString(dt.Rows[i]["Magazyn"]);
                }
                catch
                {
                }
                try
                {
                    sSymbol = Convert.ToString(dt.Rows[i]["Symbol"]);
                }
                catch
                {
                }
                try
                {
                    sName = Convert.ToString(dt.Rows[i]["Nazwa"]);
                }
                catch
                {
                }
                try
                {
                    sKkreskowy = Convert.ToString(dt.Rows[i]["KodKreskowy"]);
                }
                catch
                {
                }
                try
                {
                    // An empty cell arrives as DBNull, which Convert.ToDecimal rejects, so the
                    // quantity stays zero. Text cells are parsed with the current culture.
                    dIlosc = Convert.ToDecimal(dt.Rows[i]["Stan"]);
                }
                catch
                {
                }
                try
                {
                    sJM = Convert.ToString(dt.Rows[i]["JednostkaMiary"]);
                }
                catch
                {
                }
                try
                {
                    decCena = Convert.ToDecimal(dt.Rows[i]["CenaMagazynowa"]);
                }
                catch
                {
                }
                try
                {
                    decWartosc = Convert.ToDecimal(dt.Rows[i]["WartoscMagazynowa"]);
                }
                catch
                {
                }
                try
                {
                    sTermWazn = Convert.ToString(dt.Rows[i]["TerminWaznosci"]);
                }
                catch
                {
                }
                try
                {
                    sOpisDostawy = Convert.ToString(dt.Rows[i]["OpisDostawy"]);
                }
                catch
                {
                }
                try
                {
                    // LP survives the sort, so iLP is the row's position before sorting: a row
                    // first at position 3 keeps LP 3 wherever the sort moves it.
                    iLP = Convert.ToInt32(dt.Rows[i]["LP"]);
                }
                catch
                {
                }
                try
                {
                    // An empty cell gives an empty string here, because Convert.ToString of DBNull
                    // returns String.Empty. That later selects a plain line instead of a split by
                    // delivery code.
                    sKoddostawy = Convert.ToString(dt.Rows[i]["KodDostawy"]);
                }
                catch
                {
                }
                #endregion

                try
                {
                    // The record carries quantity, code, expiry and description; the item built
                    // below carries the lookup and price fields.
                    kodyDostaw.Add(new KodDostawy()
                    {
                        Mag = magazyn,
                        Stan = dIlosc,
                        Sym = sSymbol,
                        Linia = iLP,
                        Kod = sKoddostawy,
                        TerminWaznosci = sTermWazn,
                        OpisDostawy = sOpisDostawy
                    });
                }
                catch
                {
                }
                bool dodano = false;
                try
                {
                    // Rows are sorted by warehouse, so each warehouse's rows are consecutive: a
                    // new magazyn opens a DokumentPW and a repeated one appends to it. Example:
                    // sorted warehouses "2", "2", "1" give two documents, "2" with two items and
                    // "1" with one.
                    if (ostatniMagazyn == null || ostatniMagazyn != magazyn)
                    {
                        DokumentPW pw = new DokumentPW();
                        if (pw.towary == null)
                        {
                            pw.towary = new List<Towar>();

                        }
                        pw.Magazyn = magazyn;
                        ostatniMagazyn = magazyn;

                        pw.towary.Add(new Towar
                        {
                            Symbol = sSymbol,
                            Nazwa = sName,
                            KodKreskowy = sKkreskowy,
                            WyszukujPo = sWyszukujPo,
                            JM = sJM,
                            CenaMagazynowa = decCena,
                            WartoscMagazynowa = decWartosc,
                        });

                        // The document is stored with its first item already added.
                        dokumentyPW.Add(pw);
                    }
                    else
                    if (ostatniMagazyn == magazyn && !dodano)
                    {

                        // Single finds exactly one document, because in sorted order each
                        // warehouse opens a document only once.
                        dokumentyPW.Where(m => m.Magazyn == magazyn).Single().towary.Add(new Towar
                        {
                            Symbol = sSymbol,
                            Nazwa = sName,
                            KodKreskowy = sKkreskowy,
                            WyszukujPo = sWyszukujPo,
                            JM = sJM,
                            CenaMagazynowa = decCena,
                            WartoscMagazynowa = decWartosc

                        });
                    }
                }
                catch
                {

                }
            }
            //Ustaw Kody i dostawy do Towarów

            string ostatniSymbol = "";
            // indeksKodu walks kodydost in step with the item list. Both hold this warehouse's
            // rows, each stably ordered by symbol, so the n-th item meets the n-th code.
            int indeksKodu = 0;
            foreach (var dokPW in dokumentyPW)
            {
                // Reset for each document, because kodydost is filtered to the current warehouse.
                indeksKodu = 0;
                // OrderBy is stable, so row order within a symbol is kept and matches the order of
                // the codes below.
                dokPW.towary = dokPW.towary.OrderBy(order => order.Symbol).ToList();
                var kodydost = kodyDostaw.Where(k => k.Mag == dokPW.Magazyn).OrderBy(order => order.Sym).ToList();

                foreach (Towar towar in dokPW.towary)
                {


                    if (towar.KodyDostawy == null)
                    {
                        towar.KodyDostawy = new List<KodDostawy>();

                    }
                    // The first item of a symbol keeps its own code. Later items with the same
                    // symbol hand their codes to that first item and stay empty. Example: symbols
                    // A, A, B put codes 0 and 1 on the first A, none on the second A and code 2 on
                    // B.
                    if (ostatniSymbol == null || ostatniSymbol != towar.Symbol)
                    {

                        towar.KodyDostawy.Add(kodydost[indeksKodu]);

                    }
                    else
                    if (ostatniSymbol == towar.Symbol)
                    {
                        // Take(1) picks the first item with this symbol in the sorted list, the
                        // one that started the run.
                        dokPW.towary.Where(t => t.Symbol == towar.Symbol).Take(1).Single().KodyDostawy.Add(kodydost[indeksKodu]);
                    }
                    ostatniSymbol = towar.Symbol;
                    indeksKodu++;
                }
            }



            //Wywołanie dokumentu z odwołaniem do Przyjęcia wewnętrznego
            for (int j = 0; j < dokumentyPW.Count; j++)
            {
                try
                {

                    // Creates one internal receipt per warehouse from the default configuration.
                    // The using block disposes it after all its items are processed.
                    using (var pw = uchwyt.PodajObiektTypu<IPrzychodyWewnetrzne>().Utworz(konfiguracja))
                    {


                        #region Ustawienie rezultatów
                        PozycjaDokumentu pozycjaDokumentu = new PozycjaDokumentu();

                        // Items left without codes by the pairing above duplicate an earlier
                        // symbol; their rows already go in through that first item.
                        foreach (var towar in dokumentyPW[j].towary.Where(t => t.KodyDostawy.Count > 0))
                        {
                            // The header warehouse is set again for every item. It is first looked
                            // up with Magazyn read as a numeric Id; if that conversion throws, the
                            // catch tries it as a symbol.
                            try
                            {
                                //Ustaw Magazyn z poziomu nagłówka
                                ((Dokument)pw.Dane).Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Dane.Wszystkie().SingleOrDefault(x => x.Id == Convert.ToInt32(dokumentyPW[j].Magazyn)); ;



                            }
                            catch
                            {
                                // Fallback for a non-numeric Magazyn. If no warehouse has that
                                // symbol, the item is skipped and counted as one skip, however
                                // many rows it carries.
                                try
                                {
                                    ((Dokument)pw.Dane).Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Dane.Wszystkie().ToList().Where(x => x.Symbol == dokumentyPW[j].Magazyn).SingleOrDefault();

                                    if (((Dokument)pw.Dane).Magazyn == null)
                                    {
                                        Wynik = string.Format("{0} :  {1}  ", "Nie znaleziono magazynu o symbolu", dokumentyPW[j].Magazyn);
                                        iIlePominieto++;
                                        // continue moves on to the next item of the same document,
                                        // which repeats the warehouse lookup.
                                        StatusAction();
                                        continue;
                                    }
                                }
                                catch
                                {

                                }
                            }
                            //Ustaw Asortyment z pozziomu pozycji
                            int iWczytanoTowaru = iIleWczytano;
                            // iWczytanoTowaru marks the loaded count before this item, so a failed
                            // save or the catch below can roll back only this item's lines.
                            try
                            {
                                Asortyment pst = null;
                                asortymenty1.Dane.Wszystkie();
                                try
                                {
                                    // The three flags are checked in order, and each hit
                                    // overwrites pst, so the last enabled search that succeeds
                                    // wins. Single throws on zero or several matches, and the
                                    // catch then keeps whatever an earlier search found. Example:
                                    // with symbol and name both on, a name matching two
                                    // assortments leaves the symbol result.
                                    if (Parametry.WyszukajPoSymbolu)
                                    {
                                        pst = asortymenty.Znajdz(towar.WyszukujPo).Dane;
                                    }
                                    if (Parametry.WyszykujPoPodstawowymKodzieKreskowym)
                                    {
                                        pst = asortymenty1.Znajdz(asortymenty1.Dane.Wszystkie().Single(z => z.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod == towar.WyszukujPo)).Dane;
                                    }
                                    if (Parametry.WyszukujPoNazwie)
                                    {
                                        pst = asortymenty1.Znajdz(asortymenty1.Dane.Wszystkie().Single(z => z.Nazwa == towar.WyszukujPo)).Dane;
                                    }
                                }
                                catch
                                {
                                }


                                // With an assortment found, each delivery row of the item becomes
                                // one line in the assortment's basic unit; the Excel JM is not
                                // used on this path.
                                if (pst != null)
                                {
                                    foreach (var item in towar.KodyDostawy)
                                    {
                                        // An empty code gives a plain line. Failures here are not
                                        // caught per row and fall to the item's catch below.
                                        if (item.Kod == string.Empty)
                                        {
                                            Wynik = string.Format("{0} : wiersz {1} - ", "Dodawanie", item.Linia);

                                            pozycjaDokumentu = pw.Pozycje.Dodaj(pst, item.Stan, pst.PodstawowaJednostkaMiaryAsortymentu);
                                            // All three paths price lines the same way. A unit
                                            // price other than 0 and -1 sets the net price before
                                            // discount; otherwise WartoscMagazynowa sets the net
                                            // value after discount. Example: Cena 0 with Wartosc
                                            // 120 sets the line value to 120; Cena 4.5 sets the
                                            // unit price and ignores the value.
                                            if (towar.CenaMagazynowa != -1 && towar.CenaMagazynowa != 0)
                                            {
                                                pozycjaDokumentu.Cena.NettoPrzedRabatem = towar.CenaMagazynowa;
                                            }
                                            else
                                            {
                                                pozycjaDokumentu.Wartosc.NettoPoRabacie = towar.WartoscMagazynowa;
                                            }
                                            iIleWczytano++;
                                            Wynik += "OK";
                                            StatusAction();
                                        }
                                        else
                                        {
                                            try
                                            {
                                                Wynik = string.Format("{0}: wiersz {1} - ", "Dodawanie", item.Linia);

                                                pozycjaDokumentu = pw.Pozycje.Dodaj(pst, item.Stan, pst.PodstawowaJednostkaMiaryAsortymentu);
                                                // A delivery code needs a split line. The split
                                                // starts on the new line, its first sub-line gets
                                                // quantity, code, expiry and description, and the
                                                // split is closed before the price is set.
                                                var pozycjaRozbiciaPrzyjeciowa = ((IRozbiciePozycjiPrzyjeciowe)((IDokumentZRozbiciem)pw).RozpocznijRozbicie(pozycjaDokumentu)).Pozycje.First();
                                                pozycjaRozbiciaPrzyjeciowa.Ilosc = item.Stan;
                                                pozycjaRozbiciaPrzyjeciowa.KodDostawy = item.Kod;
                                                if (!string.IsNullOrEmpty(item.TerminWaznosci))
                                                {
                                                    // Expiry text that fails to convert leaves the date
                                                    // unset without stopping the line.
                                                    ZamienStringNaDateTime(item.TerminWaznosci, ref pozycjaRozbiciaPrzyjeciowa);
                                                }
                                                pozycjaRozbiciaPrzyjeciowa.OpisDostawy = item.OpisDostawy;
                                                pozycjaRozbiciaPrzyjeciowa.SpecyfikacjaZrodlowa.Ilosc = item.Stan;
                                                pozycjaRozbiciaPrzyjeciowa.RozbiciePozycji.ZakonczRozbicie();
                                                if (towar.CenaMagazynowa != -1 && towar.CenaMagazynowa != 0)
                                                {
                                                    pozycjaDokumentu.Cena.NettoPrzedRabatem = towar.CenaMagazynowa;
                                                }
                                                else
                                                {
                                                    pozycjaDokumentu.Wartosc.NettoPoRabacie = towar.WartoscMagazynowa;
                                                }
                                                Wynik += "OK";
                                                StatusAction();
                                                iIleWczytano++;
                                            }
                                            catch
                                            {
                                                // A row that fails here is reported but added to
                                                // neither counter.
                                                Wynik = string.Format("{0}: wiersz {1} - pominięto ", "Błąd dodawania", item.Linia);
                                                StatusAction();
                                            }


                                        }
                                    }

                                }


                                // With no assortment found and the option on, each delivery row
                                // becomes a one-off service line named and measured from the Excel
                                // cells. Delivery code, expiry and description are not used on
                                // this path.
                                if (pst == null && Parametry.NieZnalezioneDodawajJakoUj)
                                {
                                    foreach (var item in towar.KodyDostawy)
                                    {
                                        try
                                        {
                                            Wynik = string.Format("{0}: wiersz {1} - ", "Dodawanie", item.Linia);
                                            pozycjaDokumentu = pw.Pozycje.DodajUslugeJednorazowa(towar.Nazwa, item.Stan, towar.JM);

                                            if (towar.CenaMagazynowa != -1 && towar.CenaMagazynowa != 0)
                                            {
                                                pozycjaDokumentu.Cena.NettoPrzedRabatem = towar.CenaMagazynowa;
                                            }
                                            else
                                            {
                                                pozycjaDokumentu.Wartosc.NettoPoRabacie = towar.WartoscMagazynowa;
                                            }

                                            Wynik += "OK";

                                            StatusAction();
                                            iIleWczytano++;
                                        }
                                        catch
                                        {
                                            // This message replaces the one set before the failing
                                            // call.
                                            Wynik = string.Format("{0}: wiersz {1} - ", "Dodano jako usługę jednorazową", item.Linia);
                                            StatusAction();
                                        }
                                    }
                                }
                                else
                                {
                                    // With the option off, every delivery row of the item counts
                                    // as skipped and no line is added.
                                    if (pst == null && !Parametry.NieZnalezioneDodawajJakoUj)
                                    {
                                        foreach (var item in towar.KodyDostawy)
                                        {
                                            iIlePominieto++;
                                            Wynik = string.Format("{0}: wiersz {1} - pominięto ", "Błąd dodawania", item.Linia);
                                            StatusAction();
                                        }
                                    }



                                }



                                // The same document is saved after each item, so lines added for
                                // earlier items are already saved if a later item fails. A failed
                                // save turns this item's loaded lines into skipped ones.
                                if (!pw.Zapisz())
                                {

                                    // The errors are written out, and Wynik then holds the error
                                    // text from Rozszerzenia.getBledy.
                                    pw.WypiszBledy();
                                    Wynik = "Błąd zapisu kartoteki asortymentu:\n\n" + Rozszerzenia.getBledy();
                                    // Example: 5 rows were loaded before this item and its 3 lines
                                    // raise that to 8. A failed save adds 3 to the skipped count
                                    // and sets the loaded count back to 5.
                                    iIlePominieto += iIleWczytano - iWczytanoTowaru;
                                    iIleWczytano = iWczytanoTowaru;
                                    bWynik = false;
                                    StatusAction();
                                }
                            }
                            catch (Exception ex)
                            {
                                // The item is not saved: all its rows count as skipped.
                                iIlePominieto += towar.KodyDostawy.Count;
                                iIleWczytano = iWczytanoTowaru;
                                bWynik = false;
                                // Reports by the item's symbol rather than a row number, since the
                                // failure may come before any row.
                                Wynik = string.Format("{0}: {1} - pominięto {2}", "Błąd dodawania", towar.Symbol, ex.Message);
                                StatusAction();
                            }
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    // The document of this warehouse could not be made: all its rows count as skipped.
                    iIlePominieto += dokumentyPW[j].towary.Sum(t => t.KodyDostawy.Count);
                    bWynik = false;
                    Wynik = string.Format("{0} {1} - pominięto {2}", "Błąd dokumentu magazynu", dokumentyPW[j].Magazyn, ex.Message);
                    StatusAction();
                }
            }


            // bWynik is false after any failed save, item exception or document exception. Rows
            // that are only reported as skipped leave it true.
            return bWynik;

        }

        /// <summary>
        /// Writes 1-based row numbers into LP for the first ilewierszy rows, adding the column if
        /// it is missing and overwriting any existing values. It runs before the sort, so the
        /// numbers record each row's original position.
        /// </summary>
        private static void NadanieIndeksuTabeli(DataTable dt, int ilewierszy)
        {
            //Nadaj indeks w tabeli z danymi
            if (!dt.Columns.Contains("LP"))
                dt.Columns.Add(new DataColumn("LP"));

            for (int i = 0; i < ilewierszy; i++)
                dt.Rows[i]["LP"] = i + 1;
        }

        /// <summary>
        /// Sets the split line's expiry with Convert.ToDateTime, which parses using the current
        /// culture. On failure the expiry stays as it was.
        /// </summary>
        private static void ZamienStringNaDateTime(string terminWaznosci, ref IPozycjaRozbiciaPrzyjeciowa pozycjaRozbicia)
        {
            try
            {
                pozycjaRozbicia.TerminWaznosci = Convert.ToDateTime(terminWaznosci);
            }
            catch
            {

            }
        }
    }
}
