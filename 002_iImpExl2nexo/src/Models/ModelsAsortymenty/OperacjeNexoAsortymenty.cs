/*
 * Imports one spreadsheet row at a time into the Sfera product catalogue. ZapiszKartoteke takes a
 * DataRow and uses the enabled search modes to decide whether the product already exists, then
 * creates it, updates it or skips it. Every column is optional: each one is read inside its own
 * try, so a missing column or an empty cell leaves that property alone. The Zamien* helpers turn
 * cell text into byte, int, decimal, bool, GTU-bit or unit-type values, falling back to 0, false
 * or a default when the text does not fit. Switches come from PropertyMappingAsortymenty.Parametry
 * and the application settings, business objects come from the shared Sfera session, and the two
 * static counters grow across calls.
 */
using DlaNexo_WPF;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.PolaWlasne2;
using InsERT.Moria.Sfera;
using InsERT.Moria.Slowniki;
using InsERT.Moria.Waluty;
using InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe;
using InsERT.Mox.ObiektyBiznesowe;
using Newtonsoft.Json;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using i_ImpExl2nexo.Views.ViewsAsortymenty;
using InsERT.Moria.CennikiICeny;
using Properties = i_ImpExl2Nexo.Properties;

namespace i_ImpExl2nexo.Models.ModelsAsortymenty
{
    /// <summary>
    /// Holds no state between rows except the two counters; all per-row work uses locals inside
    /// ZapiszKartoteke, and the private helpers are pure string conversions.
    /// </summary>
    public static class OperacjeNexoAsortymenty
    {

        /// <summary>
        /// Counts rows whose card was saved. It is static and nothing here resets it, so it keeps
        /// growing over every call in the process until a caller sets it back.
        /// </summary>
        public static int iIleWczytano = 0;
        /// <summary>
        /// Counts rows that were skipped because the product existed and updating was off, and also
        /// rows that ended in the outer catch. Both paths increment it, so it mixes deliberate
        /// skips with failures.
        /// </summary>
        public static int iIlePominieto = 0;

        /// <summary>
        /// Imports one row and returns true only when the product card is saved. sWynik receives a
        /// line such as "Dodawanie ABC - OK", or "Aktualizowanie 5901234 - " followed by save
        /// errors, or "Pominięto ABC". bAktualizowac decides whether an existing product is
        /// rewritten or skipped. An exception that no inner try swallows is counted as skipped, its
        /// message and stack trace are appended to sWynik, and a new exception carrying only the
        /// message is thrown.
        /// </summary>
        public static bool ZapiszKartoteke(DataRow dr, bool bAktualizowac, out string sWynik)
        {
            bool rezult = false;
            // Every import switch comes from this object: which search modes run, what to clear
            // before an update, and whether missing units may be created.
            ParametryClassAsortymenty oParam = PropertyMappingAsortymenty.Parametry;
            // Every business-object collection used below is obtained from this one shared
            // session.
            var sfera = NexoHelperClass.Core.NexoHelperClass.Sfera;
            sWynik = "";
            // Declared before the try so the finally block can dispose whichever card was created
            // or found, whether the row saved, was skipped or threw.
            IAsortyment oTw = null;

            try
            {
                // The collections used throughout the row are fetched once here. VAT rates,
                // product kinds, warehouses, subjects and price lists are fetched later, where
                // they are used.
                var asortymenty = sfera.PodajObiektTypu<IAsortymenty>();
                var IMiary = sfera.PodajObiektTypu<IJednostkiMiar>();
                // Only PLN is read from these defaults, as the fallback currency for the record
                // price.
                IWalutyDaneDomyslne domyslneWaluty = sfera.PodajObiektTypu<IWaluty>().DaneDomyslne;
                var IGrupAsortymentu = sfera.PodajObiektTypu<IGrupyAsortymentu>();
                var ICechAsortymentu = sfera.PodajObiektTypu<ICechyAsortymentu>();

                string sSymbolP = "";
                // DataRow's indexer throws for a column the sheet does not have, and the empty
                // catch leaves the default empty string. An empty cell (DBNull) also converts to
                // empty text, so a missing column and a blank cell both mean "not given".
                try { sSymbolP = dr["Symbol"].ToString(); } catch { }
                string sRodzaj = "";
                // Upper-cased here and lower-cased again where it is matched, so the kind is
                // matched case-insensitively.
                try { sRodzaj = Convert.ToString(dr["Rodzaj"]).ToUpper(); } catch { }
                string sPodstawowyKodKreskowy = "";
                try { sPodstawowyKodKreskowy = Convert.ToString(dr["PodstawowyKodKreskowy"]); } catch { }
                string sWyszukujPo = "";
                try { sWyszukujPo = Convert.ToString(dr["WyszukiwaniePo"]); } catch { }


                // The lookup key comes from the WyszukiwaniePo column, not from Symbol. Each
                // enabled search mode can only set bIstnieje, so a product found by an earlier
                // mode stays found.
                bool bIstnieje = false;
                // Symbol mode: Znajdz returns the card or null. The using disposes the found
                // object at once because only its existence matters here; the update branch looks
                // it up again.
                if (oParam.WyszukajPoSymbolu)
                    using (var asort = asortymenty.Znajdz(sWyszukujPo)) bIstnieje = asort != null;
                if (oParam.WyszykujPoPodstawowymKodzieKreskowym)
                {
                    try
                    {
                        // Basic-barcode mode scans every product and compares the code of its
                        // basic unit's basic barcode. If any product in the scan has a null link
                        // in that chain, Count throws, and the catch discards this mode's answer
                        // for the whole row, not just for that product.
                        if (asortymenty.Dane.Wszystkie().Count(z => z.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod == sWyszukujPo) > 0)
                            bIstnieje = true;
                    }
                    catch { }
                }
                if (oParam.WyszykujPoKodzieKreskowym)
                {
                    try
                    {
                        string sSymbol = "";

                        // The query text is a resource with a {0} placeholder. Doubling each
                        // single quote is the T-SQL escape for a quote inside a quoted literal, so
                        // a key such as 12'3 is inserted as 12''3.
                        String sQuery = string.Format(Properties.Resources._WyszukujPoKodzieKreskowym_, sWyszukujPo.Replace("'", "''"));

                        // The connection object is kept in application settings and shared by
                        // every call. It is opened only when it is not already open and closed
                        // again after the reader is disposed, so a normal lookup leaves it closed.
                        if (Properties.Settings.Default.sSqlConn.State != System.Data.ConnectionState.Open)
                        {
                            Properties.Settings.Default.sSqlConn.Open();
                        }

                        using (SqlCommand cmd = new SqlCommand())
                        {
                            cmd.CommandType = System.Data.CommandType.Text;
                            cmd.Connection = Properties.Settings.Default.sSqlConn;
                            cmd.CommandText = sQuery;
                            using (SqlDataReader dra = cmd.ExecuteReader())
                            {
                                // Only the first returned row counts. If several products carry
                                // the barcode, whichever row the query returns first decides.
                                if (dra.HasRows && dra.Read())
                                {
                                    sSymbol = dra["Symbol"].ToString();
                                }
                            }
                        }

                        if (Properties.Settings.Default.sSqlConn.State == System.Data.ConnectionState.Open)
                        {
                            Properties.Settings.Default.sSqlConn.Close();
                        }

                        // A non-empty Symbol from that first row is the only sign of a match. Any
                        // SQL or connection error is swallowed, so this mode then reports nothing.
                        if (!string.IsNullOrEmpty(sSymbol))
                            bIstnieje = true;
                    }
                    catch { }
                }
                // Equivalent to !bIstnieje || bAktualizowac. New products are always created,
                // existing ones are rewritten only when the caller asks, and every other row falls
                // to the skip branch at the end.
                if (!bIstnieje || (bIstnieje && bAktualizowac))
                {
                    #region Dodawanie nowego asortymentu jeśli NIE istnieje
                    // Chooses between a new card and the existing one. After this if/else, oTw is
                    // the card that every later block edits.
                    if (!bIstnieje)
                    {
                        var szablony = sfera.PodajObiektTypu<ISzablonyAsortymentu>();

                        // Utworz gives an unsaved card. Nothing of it reaches the database until
                        // Zapisz at the end of the row, and the finally block disposes it.
                        oTw = asortymenty.Utworz();

                        // The tests run in order and use Contains, so the first matching fragment
                        // wins. "komplet towarowy" becomes Towar because "towar" is tested before
                        // "komplet"; "opakowanie" reaches the last test because none of the
                        // earlier fragments occur in it. An empty or unrecognised kind falls back
                        // to Towar.
                        if (sRodzaj.ToLower().Contains("towar") || sRodzaj.ToLower().Contains("tw"))
                            oTw.Dane.Rodzaj = sfera.PodajObiektTypu<IRodzajeAsortymentu>().DaneDomyslne.Towar;
                        else if (sRodzaj.ToLower().Contains("usluga") || sRodzaj.ToLower().Contains("usługa") || sRodzaj.ToLower().Contains("usl") || sRodzaj.ToLower().Contains("usł"))
                            oTw.Dane.Rodzaj = sfera.PodajObiektTypu<IRodzajeAsortymentu>().DaneDomyslne.Usluga;
                        else if (sRodzaj.ToLower().Contains("komplet") || sRodzaj.ToLower().Contains("kpl"))
                            oTw.Dane.Rodzaj = sfera.PodajObiektTypu<IRodzajeAsortymentu>().DaneDomyslne.Komplet;
                        else if (sRodzaj.ToLower().Contains("opakowanie") || sRodzaj.ToLower().Contains("op"))
                            oTw.Dane.Rodzaj = sfera.PodajObiektTypu<IRodzajeAsortymentu>().DaneDomyslne.Opakowanie;
                        else
                            oTw.Dane.Rodzaj = sfera.PodajObiektTypu<IRodzajeAsortymentu>().DaneDomyslne.Towar;

                        // Without a Symbol the card gets the current DateTime tick count as text,
                        // a number that grows with time.
                        oTw.Dane.Symbol = (sSymbolP.Length > 0) ? sSymbolP : string.Format("{0}", DateTime.Now.Ticks);

                        // This is only the prefix; the save outcome ("OK" or the error list) is
                        // appended at the end of the row.
                        sWynik = string.Format("{0} {1} - ", "Dodawanie", sSymbolP);
                    }
                    #endregion
                    else
                    {
                        #region Aktualizacja asortymentu jeśli istnieje
                        // The symbol search goes first, the basic-barcode search only when it found
                        // nothing, and a product found by the SQL barcode search replaces either.
                        if (oParam.WyszukajPoSymbolu)
                        {
                            // aktualizuj
                            oTw = asortymenty.Znajdz(sWyszukujPo);
                            // sWynik names the search key, which may be a barcode rather than the
                            // card's symbol.
                            sWynik = string.Format("{0} {1} - ", "Aktualizowanie", sWyszukujPo);
                        }
                        // Reached when symbol mode is off or found nothing. Single throws unless
                        // exactly one product carries the code, and this call is outside any inner
                        // try. A missing or shared basic barcode therefore sends the row to the
                        // outer catch, which counts it as skipped and rethrows.
                        if (oTw == null && oParam.WyszykujPoPodstawowymKodzieKreskowym)
                        {
                            oTw = asortymenty.Znajdz(asortymenty.Dane.Wszystkie().Single(z => z.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod == sWyszukujPo));
                            sWynik = string.Format("{0} {1} - ", "Aktualizowanie", sWyszukujPo);
                        }
                        // Runs the same SQL lookup as the existence check. When it yields a
                        // symbol, the card found by symbol replaces whatever the earlier modes
                        // found; when it yields nothing, the earlier result stays.
                        if (oParam.WyszykujPoKodzieKreskowym)
                        {
                            try
                            {
                                string sSymbol = "";

                                String sQuery = string.Format(Properties.Resources._WyszukujPoKodzieKreskowym_, sWyszukujPo.Replace("'", "''"));

                                if (Properties.Settings.Default.sSqlConn.State != System.Data.ConnectionState.Open)
                                {
                                    Properties.Settings.Default.sSqlConn.Open();
                                }

                                using (SqlCommand cmd = new SqlCommand())
                                {
                                    cmd.CommandType = System.Data.CommandType.Text;
                                    cmd.Connection = Properties.Settings.Default.sSqlConn;
                                    cmd.CommandText = sQuery;
                                    using (SqlDataReader dra = cmd.ExecuteReader())
                                    {
                                        if (dra.HasRows && dra.Read())
                                        {
                                            sSymbol = dra["Symbol"].ToString();
                                        }
                                    }
                                }

                                if (Properties.Settings.Default.sSqlConn.State == System.Data.ConnectionState.Open)
                                {
                                    Properties.Settings.Default.sSqlConn.Close();
                                }

                                if (!string.IsNullOrEmpty(sSymbol))
                                {
                                    // aktualizuj
                                    oTw = asortymenty.Znajdz(sSymbol);
                                    // The message again shows the search key, not the symbol
                                    // returned by the query.
                                    sWynik = string.Format("{0} {1} - ", "Aktualizowanie", sWyszukujPo);
                                }
                            }
                            catch { }
                        }
                        #endregion
                    }

                    #region Nazwa
                    string sNazwa = "";
                    try
                    {
                        // sNazwa is reused as scratch space for every simple column below. Each
                        // block clears it inside its try before reading, so when a column is
                        // missing the previous block's value cannot leak into this one.
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Nazwa"]);
                    }
                    catch { }
                    // Only non-empty text overwrites, so on update a blank cell keeps the current
                    // name. The other simple text columns below follow the same rule.
                    if (sNazwa.Length > 0) oTw.Dane.Nazwa = sNazwa;
                    #endregion
                    #region PodzielonaPlatnosc
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PodzielonaPlatnosc"]);
                    }
                    catch { }
                    // The split-payment flag is parsed as a byte: "1" gives 1, while words, "1.0",
                    // negatives or values above 255 all end as 0 through ZamienStringNaByte.
                    if (sNazwa.Length > 0) oTw.Dane.PodlegaPodzielonejPlatnosci = ZamienStringNaByte(sNazwa);
                    #endregion

                    #region  Grupa towarów JPK GTU
                    // Up to five GTU codes, one per column GrupaJPK1 to GrupaJPK5, are collected
                    // as raw text and merged into the card's bit mask below.
                    List<string> ListaGrupJPK = new List<string>();

                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["GrupaJPK1"]);
                        if (sNazwa.Length > 0)
                            ListaGrupJPK.Add(sNazwa);
                    }
                    catch { }

                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["GrupaJPK2"]);
                        if (sNazwa.Length > 0)
                            ListaGrupJPK.Add(sNazwa);
                    }
                    catch { }
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["GrupaJPK3"]);
                        if (sNazwa.Length > 0)
                            ListaGrupJPK.Add(sNazwa);
                    }
                    catch { }
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["GrupaJPK4"]);
                        if (sNazwa.Length > 0)
                            ListaGrupJPK.Add(sNazwa);
                    }
                    catch { }
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["GrupaJPK5"]);
                        if (sNazwa.Length > 0)
                            ListaGrupJPK.Add(sNazwa);
                    }
                    catch { }

                    // The whole merge sits in a try, so a failure partway leaves the mask as far
                    // as it got and the row carries on.
                    if (ListaGrupJPK.Count > 0)
                        try
                        {
                            // The mask starts from 0 when the card has none yet, or when
                            // AktualizacjaUsunGrupyJpk asks for the groups to be replaced.
                            // Otherwise new codes are added to the existing bits.
                            if (oTw.Dane.GrupaAsortymentuJpkVat == null || oParam.AktualizacjaUsunGrupyJpk)
                                oTw.Dane.GrupaAsortymentuJpkVat = 0;

                            for (int i = 0; i < ListaGrupJPK.Count; i++)
                            {
                                try
                                {
                                    // ListaDodanychGTU splits the current mask into its set bits,
                                    // and a code is added only when its bit is absent, so adding
                                    // the same code twice cannot carry into the next bit. Example:
                                    // mask 5 holds bits 4 and 1; code "3" maps to 4, which is
                                    // present, so nothing changes; code "2" maps to 2, which is
                                    // absent, so the mask becomes 7. An unrecognised code maps to
                                    // 0, which never appears in the list, so 0 is added and the
                                    // mask stays the same.
                                    if (ListaDodanychGTU(oTw.Dane.GrupaAsortymentuJpkVat.Value).Where(x => x == ZamienStringNaGTU(ListaGrupJPK[i])).FirstOrDefault() == 0)
                                        oTw.Dane.GrupaAsortymentuJpkVat += ZamienStringNaGTU(ListaGrupJPK[i]);
                                }
                                catch { }
                            }
                        }
                        catch { }
                    #endregion
                    #region Opis
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Opis"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0) oTw.Dane.Opis = sNazwa;
                    #endregion

                    #region TowarPodlegapodleg - Obrót Towarami i Usługami
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["TowarPodlegaObrotowiVAT"]);
                    }
                    catch { }
                    // Parsed with ZamienStringNaBool: only "1" or "true" (any case, spaces
                    // ignored) give true. "tak", "yes" or "0" all give false, so any non-empty
                    // cell writes a value.
                    if (sNazwa.Length > 0) oTw.Dane.PodlegaObrotowiVATMarza = ZamienStringNaBool(sNazwa);
                    #endregion

                    #region Zdjecia, Zdjecie1 - Zdjecie5
                    // These five flags only record whether each picture column holds some text;
                    // they drive the clear-all step, and each slot's path is read again further
                    // down.
                    bool zdj1 = false;
                    bool zdj2 = false;
                    bool zdj3 = false;
                    bool zdj4 = false;
                    bool zdj5 = false;

                    try
                    {
                        // Only the length is checked here. Whether the path points to a readable
                        // image is discovered when the slot is loaded below.
                        zdj1 = Convert.ToString(dr["Zdjecie1"]).Length > 0;
                    }
                    catch { }
                    try
                    {
                        zdj2 = Convert.ToString(dr["Zdjecie2"]).Length > 0;
                    }
                    catch { }
                    try
                    {
                        zdj3 = Convert.ToString(dr["Zdjecie3"]).Length > 0;
                    }
                    catch { }
                    try
                    {
                        zdj4 = Convert.ToString(dr["Zdjecie4"]).Length > 0;
                    }
                    catch { }
                    try
                    {
                        zdj5 = Convert.ToString(dr["Zdjecie5"]).Length > 0;
                    }
                    catch { }

                    // With AktualizacjaZdjecia on and at least one picture given, every media
                    // document on the card is removed first; ToList takes a snapshot so removing
                    // does not disturb the enumeration. A row with no picture columns filled keeps
                    // the existing documents even with the switch on.
                    if (oParam.AktualizacjaZdjecia && (zdj1 || zdj2 || zdj3 || zdj4 || zdj5))
                    {
                        oTw.MediaDokumenty().ToList().ForEach(z => oTw.MediaDokumenty().Remove(z));
                    }

                    // Zdjecie 1
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Zdjecie1"]);
                    }
                    catch { }
                    // An empty cell skips the slot entirely, so an existing "Zdjęcie 1" survives
                    // unless the clear-all step above removed it.
                    if (sNazwa.Length > 0)
                    {
                        try
                        {
                            // Even without the clear-all step the slot is replaced: any document
                            // described "Zdjęcie 1" is removed before the new one is built.
                            // SingleOrDefault throws if two documents carry that description, and
                            // the catch then skips the slot.
                            var nbmd = oTw.MediaDokumenty().SingleOrDefault(z => z.Opis == "Zdjęcie 1");
                            if(nbmd != null)
                            {
                                oTw.MediaDokumenty().Remove(nbmd);
                            }

                            // Name and type come from the path text alone. For
                            // C:\img\buty.front.jpg the name is "buty" (the last backslash segment
                            // up to its first dot) and the type is "jpg" (the text after the last
                            // dot).
                            string nazwaZdj = sNazwa.Split('\\').Last().Split('.').First();
                            string typ = sNazwa.Split('.').Last();

                            // The bitmap is loaded only to read its pixel size and is disposed
                            // right after. A file that is missing or not a readable image throws
                            // here and the catch skips the slot, but by then the old "Zdjęcie 1"
                            // has already been removed.
                            Bitmap zdj = new Bitmap(sNazwa);
                            System.IO.FileInfo dokInfo = new FileInfo(sNazwa);

                            InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe.IMediaDokument doc = oTw.MediaDokumenty().UtworzMediaDokument();
                            doc.Dane.Nazwa = nazwaZdj;
                            doc.Dane.Opis = "Zdjęcie 1";
                            doc.Dane.Szerokosc = zdj.Width;
                            doc.Dane.Wysokosc = zdj.Height;
                            zdj.Dispose();
                            doc.Dane.Typ = typ;
                            doc.Dane.Rozmiar = dokInfo.Length;

                            doc.Dane.DokumentZawartosc = new DokumentZawartosc();
                            // The whole file is stored as the document content and its length as
                            // Rozmiar, so the picture is embedded in the card rather than
                            // referenced by path.
                            doc.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwa);
                        }
                        catch { }
                    }

                    // Zdjecie 2
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Zdjecie2"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        try
                        {
                            // Slot 2 repeats slot 1's steps under the description "Zdjęcie 2".
                            // Each slot removes only the document carrying its own description.
                            var nbmd = oTw.MediaDokumenty().SingleOrDefault(z => z.Opis == "Zdjęcie 2");
                            if (nbmd != null)
                            {
                                oTw.MediaDokumenty().Remove(nbmd);
                            }

                            string nazwaZdj = sNazwa.Split('\\').Last().Split('.').First();
                            string typ = sNazwa.Split('.').Last();

                            Bitmap zdj = new Bitmap(sNazwa);
                            System.IO.FileInfo dokInfo = new FileInfo(sNazwa);

                            InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe.IMediaDokument doc = oTw.MediaDokumenty().UtworzMediaDokument();
                            doc.Dane.Nazwa = nazwaZdj;
                            doc.Dane.Opis = "Zdjęcie 2";
                            doc.Dane.Szerokosc = zdj.Width;
                            doc.Dane.Wysokosc = zdj.Height;
                            zdj.Dispose();
                            doc.Dane.Typ = typ;
                            doc.Dane.Rozmiar = dokInfo.Length;

                            doc.Dane.DokumentZawartosc = new DokumentZawartosc();
                            doc.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwa);
                        }
                        catch { }
                    }

                    // Zdjecie 3
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Zdjecie3"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        try
                        {
                            var nbmd = oTw.MediaDokumenty().SingleOrDefault(z => z.Opis == "Zdjęcie 3");
                            if (nbmd != null)
                            {
                                oTw.MediaDokumenty().Remove(nbmd);
                            }

                            string nazwaZdj = sNazwa.Split('\\').Last().Split('.').First();
                            string typ = sNazwa.Split('.').Last();

                            Bitmap zdj = new Bitmap(sNazwa);
                            System.IO.FileInfo dokInfo = new FileInfo(sNazwa);

                            InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe.IMediaDokument doc = oTw.MediaDokumenty().UtworzMediaDokument();
                            doc.Dane.Nazwa = nazwaZdj;
                            doc.Dane.Opis = "Zdjęcie 3";
                            doc.Dane.Szerokosc = zdj.Width;
                            doc.Dane.Wysokosc = zdj.Height;
                            zdj.Dispose();
                            doc.Dane.Typ = typ;
                            doc.Dane.Rozmiar = dokInfo.Length;

                            doc.Dane.DokumentZawartosc = new DokumentZawartosc();
                            doc.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwa);
                        }
                        catch { }
                    }

                    // Zdjecie 4
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Zdjecie4"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        try
                        {
                            var nbmd = oTw.MediaDokumenty().SingleOrDefault(z => z.Opis == "Zdjęcie 4");
                            if (nbmd != null)
                            {
                                oTw.MediaDokumenty().Remove(nbmd);
                            }

                            string nazwaZdj = sNazwa.Split('\\').Last().Split('.').First();
                            string typ = sNazwa.Split('.').Last();

                            Bitmap zdj = new Bitmap(sNazwa);
                            System.IO.FileInfo dokInfo = new FileInfo(sNazwa);

                            InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe.IMediaDokument doc = oTw.MediaDokumenty().UtworzMediaDokument();
                            doc.Dane.Nazwa = nazwaZdj;
                            doc.Dane.Opis = "Zdjęcie 4";
                            doc.Dane.Szerokosc = zdj.Width;
                            doc.Dane.Wysokosc = zdj.Height;
                            zdj.Dispose();
                            doc.Dane.Typ = typ;
                            doc.Dane.Rozmiar = dokInfo.Length;

                            doc.Dane.DokumentZawartosc = new DokumentZawartosc();
                            doc.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwa);
                        }
                        catch { }
                    }

                    // Zdjecie 5
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Zdjecie5"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        try
                        {
                            // Slot 5, same steps. The description text is the only link between a
                            // document and its slot, so a document with any other description is
                            // never replaced by these blocks.
                            var nbmd = oTw.MediaDokumenty().SingleOrDefault(z => z.Opis == "Zdjęcie 5");
                            if (nbmd != null)
                            {
                                oTw.MediaDokumenty().Remove(nbmd);
                            }

                            string nazwaZdj = sNazwa.Split('\\').Last().Split('.').First();
                            string typ = sNazwa.Split('.').Last();

                            Bitmap zdj = new Bitmap(sNazwa);
                            System.IO.FileInfo dokInfo = new FileInfo(sNazwa);

                            InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe.IMediaDokument doc = oTw.MediaDokumenty().UtworzMediaDokument();
                            doc.Dane.Nazwa = nazwaZdj;
                            doc.Dane.Opis = "Zdjęcie 5";
                            doc.Dane.Szerokosc = zdj.Width;
                            doc.Dane.Wysokosc = zdj.Height;
                            zdj.Dispose();
                            doc.Dane.Typ = typ;
                            doc.Dane.Rozmiar = dokInfo.Length;

                            doc.Dane.DokumentZawartosc = new DokumentZawartosc();
                            doc.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwa);
                        }
                        catch { }
                    }
                    #endregion

                    #region PelnaCharakterystyka
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PelnaCharakterystyka"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0) oTw.Dane.PelnaCharakterystyka = sNazwa;
                    #endregion
                    #region StronaWWW
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["StronaWWW"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0) oTw.Dane.StronaWWW = sNazwa;
                    #endregion
                    #region PKWiU
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PKWiU"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0) oTw.Dane.PKWiU = sNazwa;
                    #endregion
                    #region Cn
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["KodCN"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0) oTw.Dane.KodCN = sNazwa;
                    #endregion

                    #region PoleWlasne1 - PoleWlasne8
                    // PoleWlasne1
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PoleWlasne1"]);
                        // The eight simple custom fields take the text as is. Here the assignment
                        // sits inside the try, so a failure while setting the field is swallowed
                        // too.
                        if (sNazwa.Length > 0) oTw.Dane.PolaWlasne.PoleWlasne1 = sNazwa;
                    }
                    catch { }
                    //PoleWlasne2
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PoleWlasne2"]);
                        if (sNazwa.Length > 0) oTw.Dane.PolaWlasne.PoleWlasne2 = sNazwa;
                    }
                    catch { }
                    //PoleWlasne3
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PoleWlasne3"]);
                        if (sNazwa.Length > 0) oTw.Dane.PolaWlasne.PoleWlasne3 = sNazwa;
                    }
                    catch { }
                    //PoleWlasne4
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PoleWlasne4"]);
                        if (sNazwa.Length > 0) oTw.Dane.PolaWlasne.PoleWlasne4 = sNazwa;
                    }
                    catch { }
                    //PoleWlasne5
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PoleWlasne5"]);
                        if (sNazwa.Length > 0) oTw.Dane.PolaWlasne.PoleWlasne5 = sNazwa;
                    }
                    catch { }
                    //PoleWlasne6
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PoleWlasne6"]);
                        if (sNazwa.Length > 0) oTw.Dane.PolaWlasne.PoleWlasne6 = sNazwa;
                    }
                    catch { }
                    //PoleWlasne7
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PoleWlasne7"]);
                        if (sNazwa.Length > 0) oTw.Dane.PolaWlasne.PoleWlasne7 = sNazwa;
                    }
                    catch { }
                    //PoleWlasne8
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["PoleWlasne8"]);
                        if (sNazwa.Length > 0) oTw.Dane.PolaWlasne.PoleWlasne8 = sNazwa;
                    }
                    catch { }
                    #endregion

                    #region Zaawansowane Pola wlasne
                    // Zaawansowane pola własne
                    //nazwa_pola|wartość
                    try
                    {
                        // Each entry has the form "name|value", built from the advanced fields
                        // defined for products and the matching row columns; the second loop
                        // splits it apart again.
                        List<string> lista_zaawansowanych = new List<string>();

                        IZaawansowanePolaWlasne SpWz = sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();

                        // The second query runs only when the first returns true, and fields are
                        // processed only when both do; otherwise the whole block does nothing.
                        bool posobslugujezaawansowane7 = SpWz.ObslugujeZaawansowanePolaWlasne(typeof(InsERT.Moria.ModelDanych.Asortyment));
                        bool posobslugujezaawansowane8 = false;

                        if (posobslugujezaawansowane7)
                            posobslugujezaawansowane8 = SpWz.PosiadaZaawansowanePolaWlasne(typeof(InsERT.Moria.ModelDanych.Asortyment));

                        if (posobslugujezaawansowane7 && posobslugujezaawansowane8)
                        {
                            // Every advanced-field setter below writes through this accessor,
                            // which is created for this card's data.
                            var zapApwz = NexoHelperClass.Core.NexoHelperClass.AccessorPolWlasnychAsortyment(oTw.Dane);

                            var polaZap = SpWz.PobierzZaawansowanePolaWlasne<InsERT.Moria.ModelDanych.Asortyment>().ToList();
                            // Each defined advanced field is tried against the row; fields without
                            // a matching column are left out.
                            if (polaZap != null && polaZap.Count > 0)
                            {
                                for (int u = 0; u < polaZap.Count; u++)
                                {
                                    string apw = "";
                                    // value starts with the separator, so apw + value gives
                                    // "name|text". A field whose column is absent never sets wpw
                                    // and stays out of the list.
                                    string value = "|";
                                    bool wpw = false;

                                    #region KolumnaExl

                                    try
                                    {
                                        // If the field name cannot be read, apw stays empty and
                                        // the column looked up becomes "_Wartosc".
                                        apw = polaZap[u].Nazwa;
                                    }
                                    catch { }
                                    try
                                    {
                                        // The column for an advanced field is its name, with spaces
                                        // turned into underscores as the dialog keys it, followed by
                                        // "_Wartosc". For example, a field "Kolor bazowy" reads column
                                        // "Kolor_bazowy_Wartosc". A missing column throws, which leaves
                                        // wpw false and skips the field.
                                        var txtpw = apw.Replace(" ", "_") + "_Wartosc";
                                        value += dr[txtpw].ToString();
                                        wpw = true;
                                    }
                                    catch { }

                                    #endregion

                                    if (wpw)
                                    {
                                        string apw_wpw = apw + value;
                                        lista_zaawansowanych.Add(apw_wpw);
                                    }
                                }

                                if (lista_zaawansowanych.Count > 0)
                                {
                                    for (int u = 0; u < lista_zaawansowanych.Count; u++)
                                    {
                                        // Splitting on '|' puts the field name in result[0] and
                                        // the cell text in result[1]. A cell that itself contains
                                        // '|' keeps only the part before it.
                                        string[] result = lista_zaawansowanych[u].Split('|');
                                        // The name is looked up again to learn the field's kind; a
                                        // name that does not resolve is skipped.
                                        if (SpWz.SprobujPobracZaawansowanePoleWlasne<InsERT.Moria.ModelDanych.Asortyment>(result[0], out IZaawansowanePoleWlasne pw))
                                        {
                                            try
                                            {
                                                // Warehouse and system-dictionary references try the
                                                // warehouse list, then the currency list, then the
                                                // bank-account list. An attempt that throws falls
                                                // through to the next one, and the first that
                                                // completes sets zrobione, which stops the rest.
                                                if (pw.JestReferencjaDoSlownika && (pw.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.Magazyn || pw.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.SlownikSystemowy))
                                                {
                                                    bool zrobione = false;

                                                    try
                                                    {
                                                        // Warehouses match the cell against Nazwa or Symbol,
                                                        // case-insensitively. If nothing matches,
                                                        // FirstOrDefault yields the key type's default and
                                                        // that value is still passed to the setter; only an
                                                        // exception moves on to the next list.
                                                        int zapw = zapApwz.PobierzWartosciTypuSlownikSystemowyMagazynow(result[0]).ToList().Where(x => x.Nazwa.ToLower() == result[1].ToLower() || x.Symbol.ToLower() == result[1].ToLower()).Select(x => x.Id).FirstOrDefault();
                                                        zapApwz.UstawWartoscTypuSlownikSystemowyMagazynow(result[0], zapw);
                                                        zrobione = true;
                                                    }
                                                    catch { }

                                                    try
                                                    {
                                                        if (!zrobione)
                                                        {
                                                            // Currency entries are keyed by Guid and matched on
                                                            // Symbol or Nazwa, case-insensitively.
                                                            Guid zapw = zapApwz.PobierzWartosciTypuSlownikSystemowyWalut(result[0]).ToList().Where(x => x.Symbol.ToLower() == result[1].ToLower() || x.Nazwa.ToLower() == result[1].ToLower()).Select(x => x.Id).FirstOrDefault();
                                                            zapApwz.UstawWartoscTypuSlownikSystemowyWalut(result[0], zapw);
                                                            zrobione = true;
                                                        }
                                                    }
                                                    catch { }

                                                    try
                                                    {
                                                        if (!zrobione)
                                                        {
                                                            // Bank accounts match on Opis or Nazwa. If this last
                                                            // attempt throws, the field is left as it was.
                                                            int zapw = zapApwz.PobierzWartosciTypuSlownikSystemowyRachunkowBankowych(result[0]).ToList().Where(x => x.Opis.ToLower() == result[1].ToLower() || x.Nazwa.ToLower() == result[1].ToLower()).Select(x => x.Id).FirstOrDefault();
                                                            zapApwz.UstawWartoscTypuSlownikSystemowyRachunkowBankowych(result[0], zapw);
                                                            zrobione = true;
                                                        }
                                                    }
                                                    catch { continue; }
                                                    // Every branch ends with continue, so a field
                                                    // handled as a dictionary reference is never also
                                                    // handled by the scalar tests below.
                                                    continue;
                                                }

                                                if (pw.JestReferencjaDoSlownika && pw.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.SlownikWlasny)
                                                {
                                                    try
                                                    {
                                                        // Own dictionaries match the cell against each
                                                        // entry's Wartosc, case-insensitively, and store
                                                        // that entry's Klucz.
                                                        int zapw = zapApwz.PobierzWartosciTypuSlownikWlasny(result[0], true).ToList().Where(x => x.Wartosc.ToLower() == result[1].ToLower()).Select(x => x.Klucz).FirstOrDefault();
                                                        zapApwz.UstawWartoscTypuSlownikWlasny(result[0], zapw);
                                                    }
                                                    catch { continue; }
                                                    continue;
                                                }

                                                if (pw.JestReferencjaDoSlownika && pw.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.SlownikWlasnySql)
                                                {
                                                    bool zrobione = false;

                                                    try
                                                    {
                                                        // SQL dictionaries may be keyed by Guid or by int.
                                                        // The Guid accessor is tried first, and the int one
                                                        // only if the Guid attempt throws.
                                                        if (!zrobione)
                                                        {
                                                            Guid zapw = zapApwz.PobierzWartosciTypuSlownikWlasnySqlByGuid(result[0], true).ToList().Where(x => x.Wartosc.ToLower() == result[1].ToLower()).Select(x => x.Klucz).FirstOrDefault();
                                                            zapApwz.UstawWartoscTypuSlownikWlasnySqlByGuid(result[0], zapw);
                                                            zrobione = true;
                                                        }
                                                    }
                                                    catch { }

                                                    try
                                                    {
                                                        if (!zrobione)
                                                        {
                                                            int zapw = zapApwz.PobierzWartosciTypuSlownikWlasnySqlByInt(result[0], true).ToList().Where(x => x.Wartosc.ToLower() == result[1].ToLower()).Select(x => x.Klucz).FirstOrDefault();
                                                            zapApwz.UstawWartoscTypuSlownikWlasnySqlByInt(result[0], zapw);
                                                            zrobione = true;
                                                        }
                                                    }
                                                    catch { }
                                                    continue;
                                                }

                                                if (pw.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.Tekst ||
                                                    pw.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.ZaawansowaneListy ||
                                                    pw.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.MultiList)
                                                {
                                                    // Text and both list kinds take the cell text
                                                    // unchanged.
                                                    zapApwz.UstawWartoscTypuTekst(result[0], result[1]);
                                                    continue;
                                                }
                                                if (pw.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.LiczbaDziesietna)
                                                {
                                                    // The dot becomes a comma before Convert.ToDecimal,
                                                    // which parses with the current culture. Unlike
                                                    // ZamienStringNaDecimal, this throws on bad text,
                                                    // and the per-field catch then skips just this
                                                    // field.
                                                    zapApwz.UstawWartoscTypuLiczbaRzeczywista(result[0], Convert.ToDecimal(result[1].Replace(".", ",")));
                                                    continue;
                                                }
                                                if (pw.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.LiczbaCalkowita)
                                                {
                                                    // Convert.ToInt32 accepts only whole numbers, so
                                                    // "3.0" throws and the field is skipped.
                                                    zapApwz.UstawWartoscTypuLiczbaCalkowita(result[0], Convert.ToInt32(result[1]));
                                                    continue;
                                                }
                                                if (pw.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.DataCzasowa)
                                                {
                                                    // Date text is parsed with the current culture's
                                                    // formats; text it rejects skips the field.
                                                    zapApwz.UstawWartoscTypuData(result[0], Convert.ToDateTime(result[1]));
                                                    continue;
                                                }
                                                if (pw.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.TakNieLogiczny)
                                                {
                                                    // Logical fields use the same "1"/"true" rule as the
                                                    // simple flags.
                                                    zapApwz.UstawWartoscTypuLogicznego(result[0], ZamienStringNaBool(result[1]));
                                                    continue;
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }

                    #endregion

                    #region Wczytanie StawkaVatSprzedazy
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["StawkaVatSprzedazy"]);
                    }
                    catch { }
                    // The rate is chosen by substring, testing "23" first, then "8", "5", "0" and
                    // "zw". For example "0,23" gives Stawka23, "0.08" gives Stawka8, "5%" gives
                    // Stawka5 and "ZW" gives StawkaZW. Text matching none of them leaves the
                    // current rate.
                    if (sNazwa.Length > 0)
                    {
                        if (sNazwa.Contains("23")) oTw.Dane.StawkaVatSprzedaz = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.Stawka23;
                        else if (sNazwa.Contains("8")) oTw.Dane.StawkaVatSprzedaz = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.Stawka8;
                        else if (sNazwa.Contains("5")) oTw.Dane.StawkaVatSprzedaz = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.Stawka5;
                        else if (sNazwa.Contains("0")) oTw.Dane.StawkaVatSprzedaz = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.Stawka0;
                        else if (sNazwa.ToLower().Contains("zw")) oTw.Dane.StawkaVatSprzedaz = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.StawkaZW;
                    }
                    #endregion
                    #region Wczytanie StawkaVatZakupu
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["StawkaVatZakupu"]);
                    }
                    catch { }
                    // The purchase rate uses the same substring order as the sale rate above.
                    if (sNazwa.Length > 0)
                    {
                        if (sNazwa.Contains("23")) oTw.Dane.StawkaVatKupno = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.Stawka23;
                        else if (sNazwa.Contains("8")) oTw.Dane.StawkaVatKupno = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.Stawka8;
                        else if (sNazwa.Contains("5")) oTw.Dane.StawkaVatKupno = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.Stawka5;
                        else if (sNazwa.Contains("0")) oTw.Dane.StawkaVatKupno = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.Stawka0;
                        else if (sNazwa.ToLower().Contains("zw")) oTw.Dane.StawkaVatKupno = sfera.PodajObiektTypu<IStawkiVat>().DaneDomyslne.StawkaZW;
                    }
                    #endregion

                    #region PodstawowyKodKreskowy
                    // Eleven columns describe the basic unit of measure: its symbol, names, type,
                    // two barcodes and physical size. The block below runs only when at least one
                    // of them is non-empty.
                    string PodstKodKresKod = "";
                    string PodstKodKresKodDodatkowy = "";
                    string PodstSymbol = "";
                    string PodstNazwa = "";
                    string PodstNazwaDlaUF = "";
                    string PodstTypJM = "";
                    string PodstObjetoscTowaru = "";
                    string PodstMasaTowaru = "";
                    string PodstWysokowszMM = "";
                    string PodstSzerokoscMM = "";
                    string PodstDlugoscMM = "";

                    try
                    {
                        PodstKodKresKod = Convert.ToString(dr["PodstawowyKodKreskowy"]);
                    }
                    catch { }
                    try 
                    {
                        PodstKodKresKodDodatkowy = Convert.ToString(dr["DodatkowyKodKreskowy"]);
                    }
                    catch { }
                    try 
                    {
                        PodstSymbol = Convert.ToString(dr["PodstawowaJMSymbol"]);
                    }
                    catch { }
                    try 
                    {
                        PodstNazwa = Convert.ToString(dr["PodstawowaJMNazwa"]); 
                    }
                    catch { }
                    try 
                    {
                        PodstNazwaDlaUF = Convert.ToString(dr["NazwaDlaUF"]);
                    }
                    catch { }
                    try 
                    {
                        PodstTypJM = Convert.ToString(dr["TypJM"]);
                    }
                    catch { }
                    try
                    {
                        // Column names must match the sheet headers exactly, including the Polish
                        // letters in "ObjętośćTowaruWm3".
                        PodstObjetoscTowaru = Convert.ToString(dr["ObjętośćTowaruWm3"]);
                    }
                    catch { }
                    try
                    {
                        PodstMasaTowaru = Convert.ToString(dr["MasaTowaruWkg"]);
                    }
                    catch { }
                    try
                    {
                        PodstWysokowszMM = Convert.ToString(dr["WysokoscWm"]);
                    }
                    catch { }
                    try
                    {
                        PodstSzerokoscMM = Convert.ToString(dr["SzerokoscWm"]);
                    }
                    catch { }
                    try
                    {
                        PodstDlugoscMM = Convert.ToString(dr["DlugoscWm"]);
                    }
                    catch { }

                    try
                    {
                        // A row with none of the eleven values leaves the card's units and
                        // barcodes untouched.
                        if (!string.IsNullOrEmpty(PodstKodKresKod) ||
                            !string.IsNullOrEmpty(PodstKodKresKodDodatkowy) ||
                            !string.IsNullOrEmpty(PodstSymbol) ||
                            !string.IsNullOrEmpty(PodstNazwa) ||
                            !string.IsNullOrEmpty(PodstNazwaDlaUF) ||
                            !string.IsNullOrEmpty(PodstTypJM) ||
                            !string.IsNullOrEmpty(PodstObjetoscTowaru) ||
                            !string.IsNullOrEmpty(PodstMasaTowaru) ||
                            !string.IsNullOrEmpty(PodstWysokowszMM) ||
                            !string.IsNullOrEmpty(PodstSzerokoscMM) ||
                            !string.IsNullOrEmpty(PodstDlugoscMM)
                            )
                        {
                            JednostkaMiary jedn = null;

                            // With a unit symbol, the unit is found by symbol, created when
                            // missing if DodawajNowaJM allows it, and made the card's basic unit
                            // unless the card already has a unit with that symbol. Without a
                            // symbol, the card's current basic unit is edited instead (else
                            // branch).
                            if (!string.IsNullOrEmpty(PodstSymbol))
                            {
                                jedn = IMiary.Dane.WyszukajPoSymbolu(PodstSymbol);

                                if (jedn == null && oParam.DodawajNowaJM)
                                {
                                    // A new unit gets Precyzja 0, a name that falls back to the
                                    // symbol, and a type from ZamienStringNaTypJM (5 for
                                    // unrecognised text). It is saved on its own; if the save
                                    // fails the errors are printed, but its data is still used for
                                    // the card.
                                    using (IJednostkaMiary nowa = IMiary.Utworz())
                                    {
                                        nowa.Dane.Symbol = PodstSymbol;
                                        nowa.Dane.Nazwa = (!string.IsNullOrEmpty(PodstNazwa) ? PodstNazwa : PodstSymbol);
                                        if (!string.IsNullOrEmpty(PodstNazwaDlaUF)) nowa.Dane.SymbolDlaUrzadzeniaFiskalnego = PodstNazwaDlaUF;
                                        nowa.Dane.Precyzja = 0; //Zaokrąglenie -  Nie określono, lub: 0-4            
                                        nowa.Dane.Typ = ZamienStringNaTypJM(PodstTypJM);

                                        if (!nowa.Zapisz())
                                        {
                                            Rozszerzenia.WypiszBledy(nowa);
                                        }
                                        jedn = nowa.Dane;
                                    }
                                }

                                // If the card already has a unit with this symbol, basic or
                                // additional, that unit is edited and the basic unit is not
                                // changed.
                                var jmAsort = oTw.Dane.JednostkiMiar.Where(j => j.JednostkaMiary.Symbol == PodstSymbol).FirstOrDefault();

                                if (jmAsort == null && jedn != null)
                                {
                                    jmAsort = oTw.JednostkiMiary.UstawPodstawowaJednostkeMiary(jedn);
                                }

                                // Nothing below runs when there is no unit to edit, for example
                                // when the symbol is not in the dictionary and DodawajNowaJM is
                                // off.
                                if ((jmAsort != null))
                                {
                                    if (!string.IsNullOrEmpty(PodstKodKresKod))
                                    {
                                        KodKreskowy kold_kreskowy = new KodKreskowy() { Kod = PodstKodKresKod };
                                        // The barcode is written through the chain that starts at
                                        // the card's PodstawowaJednostkaMiaryAsortymentu, not
                                        // through jmAsort, while the sizes below go to jmAsort. It
                                        // is added and made the basic barcode only when the code
                                        // is not yet in that list; a code already present leaves
                                        // the current basic barcode as it is.
                                        if ((oTw.Dane.PodstawowaJednostkaMiaryAsortymentu.Asortyment.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Where(k => k.Kod == kold_kreskowy.Kod).FirstOrDefault()) == null)
                                        {
                                            oTw.Dane.PodstawowaJednostkaMiaryAsortymentu.Asortyment.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Add(kold_kreskowy);
                                            oTw.Dane.PodstawowaJednostkaMiaryAsortymentu.Asortyment.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy = kold_kreskowy;
                                        }
                                    }

                                    // The additional barcode is only appended, never made basic,
                                    // and only when its code is not already in the list.
                                    if (!string.IsNullOrEmpty(PodstKodKresKodDodatkowy))
                                    {
                                        KodKreskowy kold_kreskowy = new KodKreskowy() { Kod = PodstKodKresKodDodatkowy };
                                        if ((oTw.Dane.PodstawowaJednostkaMiaryAsortymentu.Asortyment.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Where(k => k.Kod == kold_kreskowy.Kod).FirstOrDefault()) == null)
                                        {
                                            oTw.Dane.PodstawowaJednostkaMiaryAsortymentu.Asortyment.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Add(kold_kreskowy);
                                        }
                                    }

                                    // Sizes go through ZamienStringNaDecimal, so unparsable text
                                    // stores 0 instead of failing.
                                    if (!string.IsNullOrEmpty(PodstObjetoscTowaru))
                                    {
                                        jmAsort.Objetosc = ZamienStringNaDecimal(PodstObjetoscTowaru);
                                    }
                                    if (!string.IsNullOrEmpty(PodstMasaTowaru))
                                    {
                                        jmAsort.Masa = ZamienStringNaDecimal(PodstMasaTowaru);
                                    }
                                    if (!string.IsNullOrEmpty(PodstWysokowszMM))
                                    {
                                        jmAsort.RozmiarWysokosc = ZamienStringNaDecimal(PodstWysokowszMM);
                                    }
                                    if (!string.IsNullOrEmpty(PodstSzerokoscMM))
                                    {
                                        jmAsort.RozmiarSzerokosc = ZamienStringNaDecimal(PodstSzerokoscMM);
                                    }
                                    if (!string.IsNullOrEmpty(PodstDlugoscMM))
                                    {
                                        jmAsort.RozmiarDlugosc = ZamienStringNaDecimal(PodstDlugoscMM);
                                    }

                                    if (!string.IsNullOrEmpty(PodstWysokowszMM) ||
                                        !string.IsNullOrEmpty(PodstSzerokoscMM) ||
                                        !string.IsNullOrEmpty(PodstDlugoscMM)
                                        )
                                    {
                                        // When any dimension is given, the size unit is set to the
                                        // unit whose symbol is "m", whichever dimension columns
                                        // were filled.
                                        jmAsort.JednostkaMiaryRozmiaru = IMiary.Dane.WyszukajPoSymbolu("m"); // jednostkaMiaryRozmiaru
                                    }
                                }
                            }
                            else
                            {
                                // No symbol: the card's existing basic unit is edited. Here the
                                // basic barcode's Kod is overwritten in place instead of a barcode
                                // being added, so the previous code is replaced; the additional
                                // barcode is still added only when its code is absent.
                                var jmAsort = oTw.JednostkiMiary.PobierzPodstawowaJednostkaMiary();

                                if (!string.IsNullOrEmpty(PodstKodKresKod))
                                {
                                    oTw.Dane.PodstawowaJednostkaMiaryAsortymentu.Asortyment.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod = PodstKodKresKod;
                                }
                                if (!string.IsNullOrEmpty(PodstKodKresKodDodatkowy) && oTw.Dane.PodstawowaJednostkaMiaryAsortymentu.Asortyment.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Where(k => k.Kod == PodstKodKresKodDodatkowy).FirstOrDefault() == null)
                                {
                                    oTw.Dane.PodstawowaJednostkaMiaryAsortymentu.Asortyment.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Add(new KodKreskowy() { Kod = PodstKodKresKodDodatkowy });
                                }
                                if (!string.IsNullOrEmpty(PodstObjetoscTowaru))
                                {
                                    jmAsort.Objetosc = ZamienStringNaDecimal(PodstObjetoscTowaru);
                                }
                                if (!string.IsNullOrEmpty(PodstMasaTowaru))
                                {
                                    jmAsort.Masa = ZamienStringNaDecimal(PodstMasaTowaru);
                                }
                                if (!string.IsNullOrEmpty(PodstWysokowszMM))
                                {
                                    jmAsort.RozmiarWysokosc = ZamienStringNaDecimal(PodstWysokowszMM);
                                }
                                if (!string.IsNullOrEmpty(PodstSzerokoscMM))
                                {
                                    jmAsort.RozmiarSzerokosc = ZamienStringNaDecimal(PodstSzerokoscMM);
                                }
                                if (!string.IsNullOrEmpty(PodstDlugoscMM))
                                {
                                    jmAsort.RozmiarDlugosc = ZamienStringNaDecimal(PodstDlugoscMM);
                                }

                                if (!string.IsNullOrEmpty(PodstWysokowszMM) ||
                                    !string.IsNullOrEmpty(PodstSzerokoscMM) ||
                                    !string.IsNullOrEmpty(PodstDlugoscMM)
                                    )
                                {
                                    jmAsort.JednostkaMiaryRozmiaru = IMiary.Dane.WyszukajPoSymbolu("m"); // jednostkaMiaryRozmiaru
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    #endregion

                    #region DodatkowaJM
                    // The additional unit mirrors the basic-unit columns with a DodatkowaJM
                    // prefix, plus DodatkowaJMPrzelicznik, a factor passed when the unit is
                    // attached.
                    string DodatKodKresKod = "";
                    string DodatKodKresKodDodatkowy = "";
                    string DodatSymbol = "";
                    string DodatNazwa = "";
                    string DodatNazwaDlaUF = "";
                    string DodatTypJM = "";
                    string DodatPrzelicznik = "";
                    string DodatObjetoscTowaru = "";
                    string DodatMasaTowaru = "";
                    string DodatWysokowszMM = "";
                    string DodatSzerokoscMM = "";
                    string DodatDlugoscMM = "";

                    try 
                    { 
                        DodatKodKresKod = Convert.ToString(dr["DodatkowaJMPodstawowyKodKreskowy"]); 
                    }
                    catch { }
                    try  
                    { 
                        DodatKodKresKodDodatkowy = Convert.ToString(dr["DodatkowaJMDodatkowyKodKreskowy"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatPrzelicznik = Convert.ToString(dr["DodatkowaJMPrzelicznik"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatSymbol = Convert.ToString(dr["DodatkowaJMSymbol"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatNazwa = Convert.ToString(dr["DodatkowaJMNazwa"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatNazwaDlaUF = Convert.ToString(dr["DodatkowaJMNazwaDlaUF"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatTypJM = Convert.ToString(dr["DodatkowaJMTypJM"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatObjetoscTowaru = Convert.ToString(dr["DodatkowaJMObjętośćTowaruWm3"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatMasaTowaru = Convert.ToString(dr["DodatkowaJMMasaTowaruWkg"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatWysokowszMM = Convert.ToString(dr["DodatkowaJMWysokoscWm"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatSzerokoscMM = Convert.ToString(dr["DodatkowaJMSzerokoscWm"]); 
                    }
                    catch { }
                    try 
                    { 
                        DodatDlugoscMM = Convert.ToString(dr["DodatkowaJMDlugoscWm"]); 
                    }
                    catch { }

                    try
                    {
                        // Nothing happens without DodatkowaJMSymbol. The unit is attached only
                        // when the card has a basic unit, the symbol resolved or was created, and
                        // the factor column is non-empty.
                        if (!string.IsNullOrEmpty(DodatSymbol))
                        {
                            var jmAsPodst = oTw.JednostkiMiary.PobierzPodstawowaJednostkaMiary();
                            // Lookup and creation follow the same rules as for the basic unit,
                            // including the name falling back to the symbol and type 5 for
                            // unrecognised text.
                            var jednost = IMiary.Dane.WyszukajPoSymbolu(DodatSymbol);

                            if (jednost == null && oParam.DodawajNowaJM)
                            {
                                using (IJednostkaMiary nowa = IMiary.Utworz())
                                {
                                    nowa.Dane.Symbol = DodatSymbol;
                                    nowa.Dane.Nazwa = (!string.IsNullOrEmpty(DodatNazwa) ? DodatNazwa : DodatSymbol);
                                    if (!string.IsNullOrEmpty(DodatNazwaDlaUF)) nowa.Dane.SymbolDlaUrzadzeniaFiskalnego = DodatNazwaDlaUF;
                                    nowa.Dane.Precyzja = 0; //Zaokrąglenie -  Nie określono, lub: 0-4            
                                    nowa.Dane.Typ = ZamienStringNaTypJM(DodatTypJM);

                                    if (!nowa.Zapisz())
                                    {
                                        Rozszerzenia.WypiszBledy(nowa);
                                    }
                                    jednost = nowa.Dane;
                                }
                            }

                            if (jmAsPodst != null && jednost != null && !string.IsNullOrEmpty(DodatPrzelicznik))
                            {
                                // An unparsable factor becomes 0 and is still passed on.
                                // DodajJednostkeMiary receives decimal.One and the parsed factor,
                                // so "12" gives the pair 1 and 12.
                                var przelicz = ZamienStringNaDecimal(DodatPrzelicznik);

                                // A unit already attached with this symbol is reused as is; its
                                // factor is not changed, and only its barcodes and sizes are
                                // updated.
                                var jmAsort = oTw.Dane.JednostkiMiar.Where(j => j.JednostkaMiary.Symbol == DodatSymbol).FirstOrDefault();

                                if ((jmAsort == null) && jednost != null)
                                {
                                    jmAsort = oTw.JednostkiMiary.DodajJednostkeMiary(jednost, jmAsPodst, decimal.One, przelicz);
                                }

                                if ((jmAsort != null))
                                {
                                    if (!string.IsNullOrEmpty(DodatKodKresKod))
                                    {
                                        KodKreskowy kold_kreskowy = new KodKreskowy() { Kod = DodatKodKresKod };
                                        var sprKodKres = jmAsort.PodstawowyKodKreskowy;
                                        // The primary code is added and made basic when the unit
                                        // has no basic barcode or its basic barcode has a
                                        // different code. The check compares only against that
                                        // basic code, not against the unit's other barcodes.
                                        if ((sprKodKres != null && sprKodKres.Kod == kold_kreskowy.Kod ? sprKodKres : null) == null)
                                        {
                                            jmAsort.KodyKreskowe.Add(kold_kreskowy);
                                            jmAsort.PodstawowyKodKreskowy = kold_kreskowy;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(DodatKodKresKodDodatkowy))
                                    {
                                        KodKreskowy kold_kreskowy = new KodKreskowy() { Kod = DodatKodKresKodDodatkowy };
                                        var sprKodKres = jmAsort.PodstawowyKodKreskowy;
                                        var sprKodKresPodst = (sprKodKres != null && sprKodKres.Kod == kold_kreskowy.Kod ? sprKodKres : null);
                                        // The extra code is added only when it is neither the
                                        // basic code nor anywhere in the unit's list.
                                        if (sprKodKresPodst == null && jmAsort.KodyKreskowe.Where(k => k.Kod == kold_kreskowy.Kod).FirstOrDefault() == null)
                                        {
                                            jmAsort.KodyKreskowe.Add(kold_kreskowy);
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(DodatObjetoscTowaru))
                                    {
                                        jmAsort.Objetosc = ZamienStringNaDecimal(DodatObjetoscTowaru);
                                    }
                                    if (!string.IsNullOrEmpty(DodatMasaTowaru))
                                    {
                                        jmAsort.Masa = ZamienStringNaDecimal(DodatMasaTowaru);
                                    }
                                    if (!string.IsNullOrEmpty(DodatWysokowszMM))
                                    {
                                        jmAsort.RozmiarWysokosc = ZamienStringNaDecimal(DodatWysokowszMM);
                                    }
                                    if (!string.IsNullOrEmpty(DodatSzerokoscMM))
                                    {
                                        jmAsort.RozmiarSzerokosc = ZamienStringNaDecimal(DodatSzerokoscMM);
                                    }
                                    if (!string.IsNullOrEmpty(DodatDlugoscMM))
                                    {
                                        jmAsort.RozmiarDlugosc = ZamienStringNaDecimal(DodatDlugoscMM);
                                    }

                                    if (!string.IsNullOrEmpty(DodatWysokowszMM) ||
                                        !string.IsNullOrEmpty(DodatSzerokoscMM) ||
                                        !string.IsNullOrEmpty(DodatDlugoscMM)
                                        )
                                    {
                                        // As for the basic unit, any given dimension sets the size
                                        // unit to the one with symbol "m".
                                        jmAsort.JednostkaMiaryRozmiaru = IMiary.Dane.WyszukajPoSymbolu("m"); // jednostkaMiaryRozmiaru
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    #endregion

                    #region CenaEwidencyjna
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["CenaEwidencyjna"]);
                    }
                    catch { }
                    // This parse is outside any try. Text that does not convert throws to the
                    // outer handler, which counts the row as skipped and rethrows, so nothing of
                    // this row is saved.
                    if (sNazwa.Length > 0) oTw.Dane.CenaEwidencyjna = Convert.ToDecimal(sNazwa.Replace(".", ","));
                    #endregion
                    #region WalutaEwidencyjna
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["WalutaEwidencyjna"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        // ZnajdzWalute returns null for a symbol it cannot resolve, and the card
                        // then gets the default PLN currency.
                        Waluta wal = ZnajdzWalute(sNazwa);

                        if (wal != null)
                        {
                            oTw.Dane.WalutaCenyEwidencyjnej = wal;
                        }
                        else
                        {
                            oTw.Dane.WalutaCenyEwidencyjnej = domyslneWaluty.PLN;
                        }
                    }
                    #endregion
                    #region GrupaAsortymentu
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["GrupaAsortymentu"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        // Znajdz is called with the group name from the sheet. A missing group is
                        // created only when DodawanieGrup is set, and it is assigned even if its
                        // own save reported errors; without the setting, the card keeps its
                        // current group.
                        var grupa = IGrupAsortymentu.Znajdz(sNazwa);
                        if (grupa == null)
                        {
                            if (Properties.Settings.Default.DodawanieGrup)
                            {
                                using (var ut = IGrupAsortymentu.Utworz())
                                {
                                    ut.Dane.Nazwa = sNazwa;

                                    if (!ut.Zapisz())
                                    {
                                        Rozszerzenia.WypiszBledy(ut);
                                    }

                                    oTw.Dane.Grupa = ut.Dane;
                                }
                            }
                        }
                        else
                        {
                            oTw.Dane.Grupa = grupa.Dane;
                        }
                    }
                    #endregion

                    #region Cechy asortymentu
                    // With AktualizacjaCechy, all of the card's features are removed before
                    // Cecha_1 to Cecha_5 are applied; ToList snapshots the set so it can be
                    // emptied while iterating. Without the switch, the listed features are added
                    // to those already present.
                    if (oParam.AktualizacjaCechy)
                    {
                        oTw.Dane.Cechy.ToList().ForEach(z => oTw.Dane.Cechy.Remove(z));
                    }

                    #region Cecha1
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Cecha_1"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        // Same rule as for groups: found by name, otherwise created only when
                        // DodawanieCechy is set. The other four feature columns repeat this block.
                        var cecha = ICechAsortymentu.Znajdz(sNazwa);
                        if (cecha == null)
                        {
                            if (Properties.Settings.Default.DodawanieCechy)
                            {
                                using (var ut = ICechAsortymentu.Utworz())
                                {
                                    ut.Dane.Nazwa = sNazwa;

                                    if (!ut.Zapisz())
                                    {
                                        Rozszerzenia.WypiszBledy(ut);
                                    }

                                    // A newly created feature is added to the card even if its own
                                    // save reported errors; WypiszBledy only prints them.
                                    oTw.Dane.Cechy.Add(ut.Dane);
                                }
                            }
                        }
                        else
                        {
                            oTw.Dane.Cechy.Add(cecha.Dane);
                        }
                    }
                    #endregion
                    #region Cecha2
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Cecha_2"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        var cecha = ICechAsortymentu.Znajdz(sNazwa);
                        if (cecha == null)
                        {
                            if (Properties.Settings.Default.DodawanieCechy)
                            {
                                using (var ut = ICechAsortymentu.Utworz())
                                {
                                    ut.Dane.Nazwa = sNazwa;

                                    if (!ut.Zapisz())
                                    {
                                        Rozszerzenia.WypiszBledy(ut);
                                    }

                                    oTw.Dane.Cechy.Add(ut.Dane);
                                }
                            }
                        }
                        else
                        {
                            oTw.Dane.Cechy.Add(cecha.Dane);
                        }
                    }
                    #endregion
                    #region Cecha3
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Cecha_3"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        var cecha = ICechAsortymentu.Znajdz(sNazwa);
                        if (cecha == null)
                        {
                            if (Properties.Settings.Default.DodawanieCechy)
                            {
                                using (var ut = ICechAsortymentu.Utworz())
                                {
                                    ut.Dane.Nazwa = sNazwa;

                                    if (!ut.Zapisz())
                                    {
                                        Rozszerzenia.WypiszBledy(ut);
                                    }

                                    oTw.Dane.Cechy.Add(ut.Dane);
                                }
                            }
                        }
                        else
                        {
                            oTw.Dane.Cechy.Add(cecha.Dane);
                        }
                    }
                    #endregion
                    #region Cecha4
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Cecha_4"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        var cecha = ICechAsortymentu.Znajdz(sNazwa);
                        if (cecha == null)
                        {
                            if (Properties.Settings.Default.DodawanieCechy)
                            {
                                using (var ut = ICechAsortymentu.Utworz())
                                {
                                    ut.Dane.Nazwa = sNazwa;

                                    if (!ut.Zapisz())
                                    {
                                        Rozszerzenia.WypiszBledy(ut);
                                    }

                                    oTw.Dane.Cechy.Add(ut.Dane);
                                }
                            }
                        }
                        else
                        {
                            oTw.Dane.Cechy.Add(cecha.Dane);
                        }
                    }
                    #endregion
                    #region Cecha5
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Cecha_5"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        var cecha = ICechAsortymentu.Znajdz(sNazwa);
                        if (cecha == null)
                        {
                            if (Properties.Settings.Default.DodawanieCechy)
                            {
                                using (var ut = ICechAsortymentu.Utworz())
                                {
                                    ut.Dane.Nazwa = sNazwa;

                                    if (!ut.Zapisz())
                                    {
                                        Rozszerzenia.WypiszBledy(ut);
                                    }

                                    oTw.Dane.Cechy.Add(ut.Dane);
                                }
                            }
                        }
                        else
                        {
                            oTw.Dane.Cechy.Add(cecha.Dane);
                        }
                    }
                    #endregion
                    #endregion

                    #region  IloscMinimalna
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["IloscMinimalna"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        // The same minimum is written for every warehouse. decimal.TryParse uses
                        // the current culture without the dot-to-comma swap, and text it rejects
                        // leaves all warehouses unchanged; the parse repeats inside the loop on
                        // the same input.
                        foreach (Magazyn newM in sfera.PodajObiektTypu<IMagazyny>().Dane.Wszystkie().ToList())
                        {
                            decimal ilosc;
                            if (decimal.TryParse(sNazwa, out ilosc))
                                oTw.UstawStanMinimalny(newM, ilosc);
                        }
                    }
                    #endregion
                    #region  IloscOptymalna
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["IloscOptymalna"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        // The optimum stock follows the same rule as the minimum, across all
                        // warehouses.
                        foreach (Magazyn newM in sfera.PodajObiektTypu<IMagazyny>().Dane.Wszystkie().ToList())
                        {
                            decimal ilosc;
                            if (decimal.TryParse(sNazwa, out ilosc))
                                oTw.UstawStanOptymalny(newM, ilosc);
                        }
                    }
                    #endregion

                    #region Uwagi
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["Uwagi"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0) oTw.Dane.Uwagi = sNazwa;
                    #endregion
                    #region Sprzedaż mobilna
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["DoSprzedazyMobilnej"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        bool wartosc;
                        // bool.TryParse accepts only "True" or "False" in any case, with
                        // surrounding whitespace. "1", "tak" or "0" are ignored and the flag keeps
                        // its value, unlike fields that go through ZamienStringNaBool.
                        if (bool.TryParse(sNazwa, out wartosc))
                            oTw.Dane.SprzedazMobilna = wartosc;
                    }
                    #endregion
                    #region Sklep internetowy
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["DoSklepuInternetowego"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        bool wartosc;
                        // Same bool.TryParse rule as the mobile-sale flag; the two flags below
                        // work the same way.
                        if (bool.TryParse(sNazwa, out wartosc))
                            oTw.Dane.SklepInternetowy = wartosc;
                    }
                    #endregion
                    #region Serwis aukcyjny
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["DoSerwisuAukyjnego"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        bool wartosc;
                        if (bool.TryParse(sNazwa, out wartosc))
                            oTw.Dane.SerwisAukcyjny = wartosc;
                    }
                    #endregion
                    #region WyswietlajKomunikat
                    try
                    {
                        sNazwa = "";
                        sNazwa = Convert.ToString(dr["WyswietlajKomunikat"]);
                    }
                    catch { }
                    if (sNazwa.Length > 0)
                    {
                        bool wartosc;
                        if (bool.TryParse(sNazwa, out wartosc))
                            oTw.Dane.WyswietlajKomunikat = wartosc;
                    }
                    #endregion

                    #region Dostawca podstawowy
                    // The basic supplier, supplier, producer and recipient blocks share one shape.
                    // Six columns name the partner and its terms; the partner is searched by
                    // symbol, then name, then NIP, then by its Id as text. Nothing happens unless
                    // the first column is non-empty and a partner is found.
                    string DostawcaP = "";
                    string DostawcaP_SymbolU = "";
                    string DostawcaP_SredniCzasDost = "";
                    string DostawcaP_DeklarCena = "";
                    string DostawcaP_WalutaCenyDeklarow = "";
                    string DostawcaP_UwagiDost = "";

                    try
                    {
                        DostawcaP = Convert.ToString(dr["DostawcaPodstawowy"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaP_SymbolU = Convert.ToString(dr["SymbolUDostawcaPodstawowego"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaP_SredniCzasDost = Convert.ToString(dr["SredniCzasDostawyDostawcyPodstawowego"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaP_DeklarCena = Convert.ToString(dr["DeklarowanaCenaDostawcyPodstawowego"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaP_WalutaCenyDeklarow = Convert.ToString(dr["WalutaCenyDeklarowanejDostawcyPodstawowego"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaP_UwagiDost = Convert.ToString(dr["UwagiDostawcyPodstawowego"]);
                    }
                    catch { }

                    if (DostawcaP.Length > 0)
                    {
                        try
                        {
                            // Symbol
                            var dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(DostawcaP, NexoRozpoznajKontrahentaPo.Symbol);

                            //Nazwa
                            if (dost == null)
                            {
                                // Each fallback runs only when the previous search found nothing,
                                // so text that is one partner's symbol and another's name resolves
                                // to the symbol match.
                                dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(DostawcaP, NexoRozpoznajKontrahentaPo.Nazwa);
                            }

                            // NIP
                            if (dost == null)
                            {
                                dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(DostawcaP, NexoRozpoznajKontrahentaPo.NIP);
                            }

                            // Id
                            if (dost == null)
                            {
                                // The last fallback loads every subject and compares Id.ToString()
                                // with the text, so "1234" matches the subject whose Id is 1234.
                                dost = sfera.PodajObiektTypu<IPodmioty>().Dane.Wszystkie().ToList().Where(x => x.Id.ToString() == DostawcaP).FirstOrDefault();
                            }

                            if (dost != null)
                            {
                                // With AktualizacjaDostawcy, an existing entry for the same
                                // partner is removed first, so Dodaj below starts from a fresh
                                // entry.
                                if (oParam.AktualizacjaDostawcy)
                                {
                                    // Only the entry whose partner has the found Id is removed;
                                    // other suppliers stay.
                                    var zap = oTw.Dane.Dostawcy().ToList().Select(z => z.Podmiot).Where(x => x.Id == dost.Id).FirstOrDefault();
                                    if (zap != null)
                                    {
                                        oTw.Dostawcy.Usun(zap);
                                    }
                                }

                                oTw.Dostawcy.Dodaj(dost);

                                // The added partner is then made the basic supplier, and its terms
                                // are written through Podstawowy rather than through the object
                                // Dodaj returns.
                                oTw.Dostawcy.Podstawowy.Podmiot = dost;

                                //SymbolU
                                if (!string.IsNullOrEmpty(DostawcaP_SymbolU))
                                {
                                    oTw.Dostawcy.Podstawowy.Symbol = DostawcaP_SymbolU;
                                }
                                //SredniCzasDost
                                if (!string.IsNullOrEmpty(DostawcaP_SredniCzasDost))
                                {
                                    // Average delivery time goes through ZamienStringNaInt, so
                                    // "14" gives 14 and "14 dni" gives 0.
                                    oTw.Dostawcy.Podstawowy.SredniCzasDostawy = ZamienStringNaInt(DostawcaP_SredniCzasDost);
                                }
                                //DeklarCena
                                if (!string.IsNullOrEmpty(DostawcaP_DeklarCena))
                                {
                                    // The declared price uses ZamienStringNaDecimal: "19.99"
                                    // becomes "19,99" before parsing, and bad text stores 0.
                                    oTw.Dostawcy.Podstawowy.CenaDeklarowana = ZamienStringNaDecimal(DostawcaP_DeklarCena);
                                }
                                //WalutaCenyDeklarow
                                oTw.Dostawcy.Podstawowy.WalutaCenyDeklarowanej = ZnajdzWalute(DostawcaP_WalutaCenyDeklarow);
                                //UwagiDost
                                if (!string.IsNullOrEmpty(DostawcaP_UwagiDost))
                                {
                                    oTw.Dostawcy.Podstawowy.Uwagi = DostawcaP_UwagiDost;
                                }
                            }
                        }
                        catch { }
                    }

                    #endregion

                    #region Dostawca
                    string Dostawca = "";
                    string DostawcaSymbolU = "";
                    string DostawcaSredniCzasDost = "";
                    string DostawcaDeklarCena = "";
                    string DostawcaWalutaCenyDeklarow = "";
                    string DostawcaUwagiDost = "";

                    try
                    {
                        Dostawca = Convert.ToString(dr["Dostawca"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaSymbolU = Convert.ToString(dr["SymbolUDostawcy"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaSredniCzasDost = Convert.ToString(dr["SredniCzasDostawyDostawcy"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaDeklarCena = Convert.ToString(dr["DeklarowanaCenaDostawcy"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaWalutaCenyDeklarow = Convert.ToString(dr["WalutaCenyDeklarowanejDostawcy"]);
                    }
                    catch { }
                    try
                    {
                        DostawcaUwagiDost = Convert.ToString(dr["UwagiDostawcy"]);
                    }
                    catch { }

                    if (Dostawca.Length > 0)
                    {
                        try
                        {
                            // Same search order as for the basic supplier: symbol, name, NIP, then
                            // Id as text.
                            var dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Dostawca, NexoRozpoznajKontrahentaPo.Symbol);

                            //Nazwa
                            if (dost == null)
                            {
                                dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Dostawca, NexoRozpoznajKontrahentaPo.Nazwa);
                            }

                            // NIP
                            if (dost == null)
                            {
                                dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Dostawca, NexoRozpoznajKontrahentaPo.NIP);
                            }

                            // Id
                            if (dost == null)
                            {
                                dost = sfera.PodajObiektTypu<IPodmioty>().Dane.Wszystkie().ToList().Where(x => x.Id.ToString() == Dostawca).FirstOrDefault();
                            }

                            if (dost != null)
                            {
                                if (oParam.AktualizacjaDostawcy)
                                {
                                    var zap = oTw.Dane.Dostawcy().ToList().Select(z => z.Podmiot).Where(x => x.Id == dost.Id).FirstOrDefault();
                                    if (zap != null)
                                    {
                                        oTw.Dostawcy.Usun(zap);
                                    }
                                }
                                // For a non-basic supplier, the entry returned by Dodaj is edited;
                                // if Dodaj returns null, no terms are written.
                                var dostawca = oTw.Dostawcy.Dodaj(dost);

                                if (dostawca != null)
                                {
                                    //SymbolU
                                    if (!string.IsNullOrEmpty(DostawcaSymbolU))
                                    {
                                        dostawca.Symbol = DostawcaSymbolU;
                                    }
                                    //SredniCzasDost
                                    if (!string.IsNullOrEmpty(DostawcaSredniCzasDost))
                                    {
                                        dostawca.SredniCzasDostawy = ZamienStringNaInt(DostawcaSredniCzasDost);
                                    }
                                    //DeklarCena
                                    if (!string.IsNullOrEmpty(DostawcaDeklarCena))
                                    {
                                        dostawca.CenaDeklarowana = ZamienStringNaDecimal(DostawcaDeklarCena);
                                    }
                                    //WalutaCenyDeklarow
                                    dostawca.WalutaCenyDeklarowanej = ZnajdzWalute(DostawcaWalutaCenyDeklarow);
                                    //UwagiDost
                                    if (!string.IsNullOrEmpty(DostawcaUwagiDost))
                                    {
                                        dostawca.Uwagi = DostawcaUwagiDost;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    #endregion

                    #region Producent
                    string Producent = "";
                    string ProducentSymbolU = "";
                    string ProducentSredniCzasDost = "";
                    string ProducentDeklarCena = "";
                    string ProducentWalutaCenyDeklarow = "";
                    string ProducentUwagiDost = "";

                    try
                    {
                        Producent = Convert.ToString(dr["Producent"]);
                    }
                    catch { }
                    try
                    {
                        ProducentSymbolU = Convert.ToString(dr["SymbolUProducenta"]);
                    }
                    catch { }
                    try
                    {
                        ProducentSredniCzasDost = Convert.ToString(dr["SredniCzasDostawyProducenta"]);
                    }
                    catch { }
                    try
                    {
                        ProducentDeklarCena = Convert.ToString(dr["DeklarowanaCenaProducenta"]);
                    }
                    catch { }
                    try
                    {
                        ProducentWalutaCenyDeklarow = Convert.ToString(dr["WalutaCenyDeklarowanejProducenta"]);
                    }
                    catch { }
                    try
                    {
                        ProducentUwagiDost = Convert.ToString(dr["UwagiProducenta"]);
                    }
                    catch { }

                    if (Producent.Length > 0)
                    {
                        try
                        {
                            // The producer is found with the same four-step search.
                            var dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Producent, NexoRozpoznajKontrahentaPo.Symbol);

                            //Nazwa
                            if (dost == null)
                            {
                                dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Producent, NexoRozpoznajKontrahentaPo.Nazwa);
                            }

                            // NIP
                            if (dost == null)
                            {
                                dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Producent, NexoRozpoznajKontrahentaPo.NIP);
                            }

                            // Id
                            if (dost == null)
                            {
                                dost = sfera.PodajObiektTypu<IPodmioty>().Dane.Wszystkie().ToList().Where(x => x.Id.ToString() == Producent).FirstOrDefault();
                            }

                            if (dost != null)
                            {
                                // The current producer is removed only when
                                // AktualizacjaUsunProducenta is on and the card has one; Ustaw
                                // then sets the found partner in either case.
                                if (oParam.AktualizacjaUsunProducenta && oTw.Dane.Producent()?.Podmiot != null)
                                {
                                    oTw.Producent.Usun();
                                }

                                var producent = oTw.Producent.Ustaw(dost);

                                // The producer's terms are written through the object Ustaw
                                // returns, with the same parsing as for suppliers, and the
                                // currency is again set unconditionally, so an empty cell gives
                                // PLN.
                                if (producent != null)
                                {
                                    //SymbolU
                                    if (!string.IsNullOrEmpty(ProducentSymbolU))
                                    {
                                        producent.Symbol = ProducentSymbolU;
                                    }
                                    //SredniCzasDost
                                    if (!string.IsNullOrEmpty(ProducentSredniCzasDost))
                                    {
                                        producent.SredniCzasDostawy = ZamienStringNaInt(ProducentSredniCzasDost);
                                    }
                                    //DeklarCena
                                    if (!string.IsNullOrEmpty(ProducentDeklarCena))
                                    {
                                        producent.CenaDeklarowana = ZamienStringNaDecimal(ProducentDeklarCena);
                                    }
                                    //WalutaCenyDeklarow
                                    producent.WalutaCenyDeklarowanej = ZnajdzWalute(ProducentWalutaCenyDeklarow);
                                    //UwagiDost
                                    if (!string.IsNullOrEmpty(ProducentUwagiDost))
                                    {
                                        producent.Uwagi = ProducentUwagiDost;
                                    }
                                }
                            }
                        }
                        catch { }
                    }

                    #endregion
                    #region Odbiorca
                    string Odbiorca = "";
                    string OdbiorcaSymbolU = "";
                    string OdbiorcaSredniCzasDost = "";
                    string OdbiorcaDeklarCena = "";
                    string OdbiorcaWalutaCenyDeklarow = "";
                    string OdbiorcaUwagiDost = "";

                    try
                    { 
                        Odbiorca = Convert.ToString(dr["Odbiorca"]); 
                    }
                    catch { }
                    try 
                    { 
                        OdbiorcaSymbolU = Convert.ToString(dr["SymbolUOdbiorcy"]); 
                    }
                    catch { }
                    try 
                    { 
                        OdbiorcaSredniCzasDost = Convert.ToString(dr["SredniCzasDostawyOdbiorcy"]); 
                    }
                    catch { }
                    try 
                    { 
                        OdbiorcaDeklarCena = Convert.ToString(dr["DeklarowanaCenaOdbiorcy"]); 
                    }
                    catch { }
                    try 
                    { 
                        OdbiorcaWalutaCenyDeklarow = Convert.ToString(dr["WalutaCenyDeklarowanejOdbiorcy"]); 
                    }
                    catch { }
                    try 
                    { 
                        OdbiorcaUwagiDost = Convert.ToString(dr["UwagiOdbiorcy"]); 
                    }
                    catch { }

                    if (Odbiorca.Length > 0)
                    {
                        try
                        {
                            // The recipient is found with the same four-step search.
                            var dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Odbiorca, NexoRozpoznajKontrahentaPo.Symbol);

                            //Nazwa
                            if (dost == null)
                            {
                                dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Odbiorca, NexoRozpoznajKontrahentaPo.Nazwa);
                            }

                            // NIP
                            if (dost == null)
                            {
                                dost = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(Odbiorca, NexoRozpoznajKontrahentaPo.NIP);
                            }

                            // Id
                            if (dost == null)
                            {
                                dost = sfera.PodajObiektTypu<IPodmioty>().Dane.Wszystkie().ToList().Where(x => x.Id.ToString() == Odbiorca).FirstOrDefault();
                            }

                            if (dost != null)
                            {
                                if (oParam.AktualizacjaUsunOdbiorce)
                                {
                                    // AktualizacjaUsunOdbiorce does for recipients what
                                    // AktualizacjaDostawcy does for suppliers: the same partner's
                                    // old entry is removed before the partner is added again.
                                    var zap = oTw.Dane.Odbiorcy().Select(z => z.Podmiot).Where(x => x.Id == dost.Id).FirstOrDefault();
                                    if (zap != null)
                                    {
                                        oTw.Odbiorcy.Usun(zap);
                                    }
                                }

                                var odbiorca = oTw.Odbiorcy.Dodaj(dost);

                                if (odbiorca != null)
                                {
                                    //SymbolU
                                    if (!string.IsNullOrEmpty(OdbiorcaSymbolU))
                                    {
                                        odbiorca.Symbol = OdbiorcaSymbolU;
                                    }
                                    //SredniCzasDost
                                    if (!string.IsNullOrEmpty(OdbiorcaSredniCzasDost))
                                    {
                                        odbiorca.SredniCzasDostawy = ZamienStringNaInt(OdbiorcaSredniCzasDost);
                                    }
                                    //DeklarCena
                                    if (!string.IsNullOrEmpty(OdbiorcaDeklarCena))
                                    {
                                        odbiorca.CenaDeklarowana = ZamienStringNaDecimal(OdbiorcaDeklarCena);
                                    }
                                    //WalutaCenyDeklarow
                                    if (!string.IsNullOrEmpty(OdbiorcaWalutaCenyDeklarow))
                                    {
                                        // Unlike suppliers and the producer, the recipient's
                                        // currency is set only when the column has text, so an
                                        // empty cell keeps the current one.
                                        odbiorca.WalutaCenyDeklarowanej = ZnajdzWalute(OdbiorcaWalutaCenyDeklarow);
                                    }
                                    //UwagiDost
                                    if (!string.IsNullOrEmpty(OdbiorcaUwagiDost))
                                    {
                                        odbiorca.Uwagi = OdbiorcaUwagiDost;
                                    }
                                }
                            }
                        }
                        catch { }
                    }

                    #endregion

                    #region Dodanie pozycji cennika
                    try
                    {
                        // Each price list contributes one record
                        // "title|currency|base|cost|profit|markup|margin|net|gross|discount" when
                        // at least one of its nine columns exists in the sheet. Columns are named
                        // after the list title with spaces turned into underscores, so a list
                        // titled "Cennik hurtowy" is read from columns such as
                        // "Cennik_hurtowy_CenaNetto".
                        List<string> lista_pozycji_cennikow = new List<string>();
                        var cenniki = sfera.PodajObiektTypu<InsERT.Moria.CennikiICeny.ICenniki>().Dane.Wszystkie().ToList();

                        for (int u = 0; u < cenniki.Count; u++)
                        {
                            string nazwa_cennika = "";
                            // Each part starts with the separator, so the concatenated record
                            // keeps a fixed position for every field even when a column is absent
                            // or empty.
                            string waluta = "|";
                            string pc = "|";
                            string koszt = "|";
                            string zysk = "|";
                            string narzut = "|";
                            string marza = "|";
                            string cenanetto = "|";
                            string cenabrutto = "|";
                            string rabat = "|";
                            bool wpoz = false;

                            #region KolumnaExl

                            try
                            {
                                // If the title cannot be read, nazwa_cennika stays empty and the
                                // columns looked up become "_Waluta" and the rest.
                                nazwa_cennika = cenniki[u].Tytul.Replace(" ", "_");
                            }
                            catch { }
                            try
                            {
                                string polewaluta = nazwa_cennika + "_Waluta";
                                waluta += dr[polewaluta].ToString();
                                // wpoz becomes true as soon as any of the nine columns exists,
                                // even if its cell is empty; a price list with none of its columns
                                // in the sheet is left out entirely.
                                wpoz = true;
                            }
                            catch { }
                            try
                            {
                                string polepc = nazwa_cennika + "_PodstawaKalkulacji";
                                pc += dr[polepc].ToString();
                                wpoz = true;
                            }
                            catch { }
                            try
                            {
                                string polekoszt = nazwa_cennika + "_Koszt";
                                koszt += dr[polekoszt].ToString();
                                wpoz = true;
                            }
                            catch { }
                            try
                            {
                                string polezysk = nazwa_cennika + "_Zysk";
                                zysk += dr[polezysk].ToString();
                                wpoz = true;
                            }
                            catch { }
                            try
                            {
                                string polenarzut = nazwa_cennika + "_Narzut";
                                narzut += dr[polenarzut].ToString();
                                wpoz = true;
                            }
                            catch { }
                            try
                            {
                                string polemarza = nazwa_cennika + "_Marza";
                                marza += dr[polemarza].ToString();
                                wpoz = true;
                            }
                            catch { }
                            try
                            {
                                string polecenanetto = nazwa_cennika + "_CenaNetto";
                                cenanetto += dr[polecenanetto].ToString();
                                wpoz = true;
                            }
                            catch { }
                            try
                            {
                                string polecenabrutto = nazwa_cennika + "_CenaBrutto";
                                cenabrutto += dr[polecenabrutto].ToString();
                                wpoz = true;
                            }
                            catch { }
                            try
                            {
                                string polerabat = nazwa_cennika + "_Rabat";
                                rabat += dr[polerabat].ToString();
                                wpoz = true;
                            }
                            catch { }

                            #endregion

                            if (wpoz)
                            {
                                // Example: list "Detal" with only Detal_CenaNetto = 10 gives
                                // "Detal|||||||10||", which splits into ten parts with result[7] =
                                // "10" and the rest empty.
                                string wartosc = nazwa_cennika + waluta + pc + koszt + zysk + narzut + marza + cenanetto + cenabrutto + rabat;
                                lista_pozycji_cennikow.Add(wartosc);
                            }
                        }

                        if (lista_pozycji_cennikow.Count > 0)
                        {
                            for (int u = 0; u < lista_pozycji_cennikow.Count; u++)
                            {
                                try
                                {
                                    // After the split, result[0] is the underscored title and
                                    // result[1] to result[9] follow the fixed order; an empty part
                                    // leaves its property alone.
                                    string[] result = lista_pozycji_cennikow[u].Split('|');
                                    var pozycjeCennika = sfera.PodajObiektTypu<InsERT.Moria.CennikiICeny.IPozycjeCennika>();
                                    // The card's own price-list item is found by comparing titles
                                    // case-insensitively after turning underscores back into
                                    // spaces.
                                    var pozycjaCennika = oTw.Dane.PozycjeCennika.Where(x => x.Cennik.Tytul.ToLower() == result[0].ToLower().Replace("_", " ")).FirstOrDefault();

                                    // Znajdz returns the editable item for that price list, and
                                    // the using disposes it once it has been saved.
                                    using (var pozycja = pozycjeCennika.Znajdz(pozycjaCennika))
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(result[1]))
                                            {
                                                pozycja.Dane.WalutaCenyBazowej = ZnajdzWalute(result[1]);
                                            }
                                            if (!string.IsNullOrEmpty(result[2]))
                                            {
                                                // These conversions swap the dot for a comma and
                                                // parse with the current culture. A value that fails
                                                // throws into the catch below, which names the price
                                                // list in sWynik and skips saving this item.
                                                pozycja.Dane.CenaKalkulacyjna = Convert.ToDecimal(result[2].Replace(".", ","));
                                            }
                                            if (!string.IsNullOrEmpty(result[3]))
                                            {
                                                pozycja.Dane.SzacowanyKoszt = Convert.ToDecimal(result[3].Replace(".", ","));
                                            }
                                            if (!string.IsNullOrEmpty(result[4]))
                                            {
                                                // Profit, markup and margin all write
                                                // ParametrKalkulacyjny in that order, so when more
                                                // than one is given, margin wins over markup and
                                                // markup over profit.
                                                pozycja.Dane.ParametrKalkulacyjny = Convert.ToDecimal(result[4].Replace(".", ","));
                                            }
                                            if (!string.IsNullOrEmpty(result[5]))
                                            {
                                                pozycja.Dane.ParametrKalkulacyjny = Convert.ToDecimal(result[5].Replace(".", ","));
                                            }
                                            if (!string.IsNullOrEmpty(result[6]))
                                            {
                                                pozycja.Dane.ParametrKalkulacyjny = Convert.ToDecimal(result[6].Replace(".", ","));
                                            }
                                            if (!string.IsNullOrEmpty(result[7]))
                                            {
                                                pozycja.Dane.CenaNetto = Convert.ToDecimal(result[7].Replace(".", ","));
                                            }
                                            if (!string.IsNullOrEmpty(result[8]))
                                            {
                                                pozycja.Dane.CenaBrutto = Convert.ToDecimal(result[8].Replace(".", ","));
                                            }
                                            if (!string.IsNullOrEmpty(result[9]))
                                            {
                                                pozycja.Dane.RabatDomyslny = Convert.ToDecimal(result[9].Replace(".", ","));
                                            }

                                            // Each price-list item is saved on its own, before the
                                            // card. Its errors are appended to sWynik but do not
                                            // stop the card from being saved.
                                            if (!pozycja.Zapisz())
                                            {
                                                Rozszerzenia.WypiszBledy(pozycja);

                                                sWynik += " Nie zaktualizowano cennika. Błąd:\n" + Rozszerzenia.getBledy();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // The error is kept in sWynik, together with the title
                                            // of the matched price list, and the loop moves on to
                                            // the next record.
                                            sWynik += "\nBłąd akrualizacji cennika: " + pozycjaCennika.Cennik.Tytul + "\n" + ex.Message;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    catch { }

                    #endregion

                    #region Zapis do bazy danych
                    // The card is saved last, after every related object above has been created or
                    // saved. Only here do the success flag and iIleWczytano change.
                    if (!oTw.Zapisz())
                    {
                        Rozszerzenia.WypiszBledy(oTw);

                        sWynik += "Błąd zapisu kartoteki asortymentu:\n\n" + Rozszerzenia.getBledy();
                    }
                    else
                    {
                        rezult = true; iIleWczytano++; sWynik += "OK";
                    }
                    #endregion

                }
                else
                {
                    // Existing product with updating off: sWynik is replaced rather than appended
                    // to, and the skipped count grows.
                    iIlePominieto++; sWynik = string.Format("{0} {1}", "Pominięto", sSymbolP);
                }
            }
            catch (Exception ex)
            {
                // The row counts as skipped; the stack trace goes only into sWynik, while the
                // exception thrown to the caller carries just the message.
                iIlePominieto++;
                string s = string.Format("{0} {1}", ex.Message, ex.StackTrace);
                sWynik += s;
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs on every path, including the rethrow, so the card object is disposed
                // whether or not it was saved.
                if (oTw != null) oTw.Dispose();
            }
            return rezult;
        }

        /// <summary>
        /// Returns the currency data for a symbol, treating null or empty as "PLN". Any failure
        /// during the lookup is caught and yields null, so callers receive null for a symbol that
        /// does not resolve.
        /// </summary>
        static InsERT.Moria.ModelDanych.Waluta ZnajdzWalute(string symbol)
        {
            InsERT.Moria.ModelDanych.Waluta _waluta = null;

            try
            {
                if(string.IsNullOrEmpty(symbol))
                {
                    symbol = "PLN";
                }

                var _w = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IWaluty>().Znajdz(symbol);
                _waluta = (_w as IObiektBiznesowy<InsERT.Moria.ModelDanych.Waluta>).Dane;
            }
            catch { }

            return _waluta;
        }

        /// <summary>
        /// Only "1" and "true" give true, case-insensitively and with all spaces removed, so " True
        /// " and "t r u e" count. Everything else gives false, including null, which makes ToLower
        /// throw inside the try.
        /// </summary>
        private static bool ZamienStringNaBool(string wartosc)
        {
            bool wynik = false;

            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                {
                    wynik = (wartosc == "1" || wartosc == "true") ? true : false;
                }
            }
            catch { }

            return wynik;
        }

        /// <summary>
        /// Removes spaces and parses with Convert.ToByte: "2" gives 2, while "256", "-1", "1.5" or
        /// words all give 0 because the exception is caught.
        /// </summary>
        private static byte ZamienStringNaByte(string wartosc)
        {
            byte wynik = 0;

            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                {
                    wynik = Convert.ToByte(wartosc);
                }
            }
            catch { }

            return wynik;
        }

        /// <summary>
        /// The int version of ZamienStringNaByte: "1 000" becomes "1000" and gives 1000 once the
        /// spaces are removed, while out-of-range or non-integer text gives 0.
        /// </summary>
        private static int ZamienStringNaInt(string wartosc)
        {
            int wynik = 0;

            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                {
                    wynik = Convert.ToInt32(wartosc);
                }
            }
            catch { }

            return wynik;
        }

        /// <summary>
        /// Removes spaces and turns dots into commas before Convert.ToDecimal, which uses the
        /// current culture. Under a culture with a comma decimal separator, "1 234.5" becomes
        /// "1234,5" and gives 1234.5. Unparsable text gives 0.
        /// </summary>
        private static decimal ZamienStringNaDecimal(string wartosc)
        {
            decimal wynik = 0;

            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "").Replace(".", ",");
                if (!String.IsNullOrEmpty(wartosc))
                {
                    wynik = Convert.ToDecimal(wartosc);
                }
            }
            catch { }

            return wynik;
        }

        /// <summary>
        /// Maps a GTU number n from 1 to 13 to its bit 2^(n−1): "3" or "03" gives 4, and "13" gives
        /// 4096. Anything else, such as "00", "14" or "GTU_01", gives 0, which adds nothing to the
        /// mask.
        /// </summary>
        private static int ZamienStringNaGTU(this string wartosc)
        {
            int wynik = 0;

            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                {
                    // The leading-zero form is accepted only for 1 to 9; "010" is not recognised.
                    if (wartosc == "1" || wartosc == "01")
                    {
                        wynik = 1;
                    }
                    else if (wartosc == "2" || wartosc == "02")
                    {
                        wynik = 2;
                    }
                    else if (wartosc == "3" || wartosc == "03")
                    {
                        wynik = 4;
                    }
                    else if (wartosc == "4" || wartosc == "04")
                    {
                        wynik = 8;
                    }
                    else if (wartosc == "5" || wartosc == "05")
                    {
                        wynik = 16;
                    }
                    else if (wartosc == "6" || wartosc == "06")
                    {
                        wynik = 32;
                    }
                    else if (wartosc == "7" || wartosc == "07")
                    {
                        wynik = 64;
                    }
                    else if (wartosc == "8" || wartosc == "08")
                    {
                        wynik = 128;
                    }
                    else if (wartosc == "9" || wartosc == "09")
                    {
                        wynik = 256;
                    }
                    else if (wartosc == "10")
                    {
                        wynik = 512;
                    }
                    else if (wartosc == "11")
                    {
                        wynik = 1024;
                    }
                    else if (wartosc == "12")
                    {
                        wynik = 2048;
                    }
                    else if (wartosc == "13")
                    {
                        wynik = 4096;
                    }
                }
            }
            catch { }

            return wynik;
        }

        /// <summary>
        /// Splits a GTU mask into the bits it contains, highest first, by subtracting each power of
        /// two from 4096 down to 1 whenever it still fits. Example: 21 gives 16, then 4, then 1, so
        /// the list is [16, 4, 1]. A mask of 0 or less gives an empty list.
        /// </summary>
        private static List<int> ListaDodanychGTU(int wartosc)
        {
            List<int> listaDodanychGTU = new List<int>();

            try
            {
                // The loop ends when integer division takes 1 to 0, so 13 powers of two are tried.
                for (int gtu = 4096; gtu > 0; gtu /= 2)
                {
                    if (wartosc >= gtu)
                    {
                        listaDodanychGTU.Add(gtu);
                        wartosc -= gtu;
                    }
                }
            }
            catch { }

            return listaDodanychGTU;
        }

        /// <summary>
        /// Maps unit-type text to a number: masa, m or 0 give 0; the volume forms or 1 give 1; the
        /// area forms or 2 give 2; the length forms or 3 give 3; czas, c or 4 give 4. Case and
        /// spaces are ignored.
        /// </summary>
        private static int ZamienStringNaTypJM(string wartosc)
        {
            // 5 is the result for any text, including empty, that matches none of the lists below;
            // null throws inside the try and also leaves 5.
            int wynik = 5;

            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (wartosc == "masa" || wartosc == "m" || wartosc == "0")
                {
                    wynik = 0;
                }
                else if (wartosc == "objetosc" || wartosc == "objętość" || wartosc == "obj" || wartosc == "o" || wartosc == "1")
                {
                    wynik = 1;
                }
                else if (wartosc == "powierzchnia" || wartosc == "pow" || wartosc == "p" || wartosc == "2")
                {
                    wynik = 2;
                }
                else if (wartosc == "dlugosc" || wartosc == "długość" || wartosc == "dl" || wartosc == "dł" || wartosc == "d" || wartosc == "3")
                {
                    wynik = 3;
                }
                else if (wartosc == "czas" || wartosc == "c" || wartosc == "4")
                {
                    wynik = 4;
                }
            }
            catch { }

            return wynik;
        }
    }
}
