/*
 * Imports client records one DataRow at a time through the InsERT Sfera API. ZapiszKartoteke reads
 * each known column by name and uses the mapping parameters to decide whether the client exists.
 * It then creates or updates the record and fills in names, tax data, two addresses, a contact,
 * photos, groups, features, JPK procedure flags and simple and advanced custom fields. After that
 * it saves and disposes the record. The private helpers turn cell text into bools, numbers and GTU
 * bit flags, split a flag sum into its parts, and create missing groups and features. Progress is
 * kept in public static fields shared by every call: linia grows by one per processed row, and two
 * counters total the saved and skipped rows.
 */
using DlaNexo_WPF;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using InsERT.Moria.Sfera;
using InsERT.Moria.Waluty;
using InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace i_ImpExl2nexo.Models
{
    /// <summary>
    /// Every member is static. The counters and the Sfera lookup objects below live for the whole
    /// process, so two calls running at the same time would read and overwrite the same fields and
    /// counters.
    /// </summary>
    public static class OperacjeNexoKlient
    {
        #region "Definicje lokalne"
        /// <summary>
        /// Line number written into each sWynik report. It starts at 1 and is incremented in the
        /// finally block of every ZapiszKartoteke call that reaches its try. It is public, so any
        /// code may reset it between batches.
        /// </summary>
        public static int linia = 1;

        /// <summary>
        /// Batch totals. iIleWczytano grows only when Zapisz succeeds. iIlePominieto grows when a
        /// row is skipped or throws. A failed save changes neither. Nothing in this class resets
        /// them, so zeroing them for a new batch is up to callers.
        /// </summary>
        public static int iIleWczytano = 0;
        public static int iIlePominieto = 0;

        /// <summary>
        /// typyadresow, panstwa, grupy, wojewodztwa, rodzajeKontaktuDD and cechy are refilled from
        /// the current Sfera handle at the start of each ZapiszKartoteke call, so the row is always
        /// resolved against that handle's data.
        /// </summary>
        private static ITypyAdresu typyadresow;
        private static IPanstwa panstwa;
        private static IGrupy grupy;
        private static IWojewodztwa wojewodztwa;
        private static IRodzajKontaktu rodzajeKontaktu;
        private static IRodzajeKontaktuDaneDomyslne rodzajeKontaktuDD;
        private static ICechy cechy;
        #endregion

        #region "Kartoteki"
        #region "Dodaj lub uaktualnij kartotekę"
        /// <summary>
        /// Imports one spreadsheet row. It finds the client by the WyszukiwaniePo column according
        /// to the search settings, then creates it or, when bAktualizowac is set, updates it, and
        /// saves. sWynik receives the line report, and the counters and linia advance as a side
        /// effect, linia on every row.
        /// </summary>
        public static bool ZapiszKartoteke(DataRow dr, bool bAktualizowac, out string sWynik)
        {
            // bWynik becomes true only after a successful save. The skip path, a failed save and
            // an exception all leave it false.
            var bWynik = false;
            // The Sfera handle and the mapping parameters come from shared static holders. The
            // parameters decide which searches run, whether missing groups are created, and
            // whether photos, features and JPK flags are cleared before the row's values are
            // added.
            var sfera = NexoHelperClass.Core.NexoHelperClass.Sfera;
            var parametryNexo = Views.PropertyMappingKlient.Parametry;

            sWynik = "";
            IPodmiot podmiot = null;

            // These lookups run before the try. If one of them throws, the exception goes straight
            // to the caller, no counter changes and linia is not advanced.
            typyadresow = sfera.PodajObiektTypu<ITypyAdresu>();
            panstwa = sfera.PodajObiektTypu<IPanstwa>();
            wojewodztwa = sfera.PodajObiektTypu<IWojewodztwa>();
            grupy = sfera.PodajObiektTypu<IGrupy>();
            rodzajeKontaktuDD = sfera.PodajObiektTypu<IRodzajeKontaktu>().DaneDomyslne;
            cechy = sfera.PodajObiektTypu<ICechy>();

            try
            {
                // p is the client collection used for searching, for finding a record by key or by
                // data object, and for creating a new company.
                var p = sfera.PodajObiektTypu<IPodmioty>();
                var waluty = sfera.PodajObiektTypu<IWaluty>();
                var dWalutaDomyslna = waluty.DaneDomyslne;

                // Symbol is used here only for the report text. The DataRow indexer throws for a
                // missing column, and the empty catch turns that into an empty string.
                string sSymbol = "";
                try { sSymbol = dr["Symbol"].ToString(); } catch { }

                // The same key is compared by every enabled search. Whether it is read as a
                // symbol, a short name or a NIP depends only on which parameters are on, not on
                // the cell.
                string sWyszukujPo = ""; try { sWyszukujPo = Convert.ToString(dr["WyszukiwaniePo"]); } catch { }

                bool czyIstnieje = false;
                // The record found by symbol only proves that the client exists, and the using
                // block disposes it at once. The update branch looks the record up again.
                if (parametryNexo.WyszukajPoSymbolu)
                {
                    using (var objPodmiot = p.Znajdz(sWyszukujPo))
                    {
                        czyIstnieje = objPodmiot != null;
                    }
                }
                // Each enabled search can only set czyIstnieje, so a client found by an earlier
                // search stays found.
                if (parametryNexo.WyszukujPoNazwie)
                {
                    try
                    {
                        // All records are enumerated and compared on NazwaSkrocona. A failure here
                        // finds nothing.
                        if (p.Dane.Wszystkie().Count(z => z.NazwaSkrocona == sWyszukujPo) > 0)
                            czyIstnieje = true;
                    }
                    catch
                    {
                    }
                }
                // NIP search through the shared helper. Any non-null result counts as found, and
                // an exception counts as not found.
                if (parametryNexo.WyszukujPoNIP)
                {
                    try
                    {
                        var kontrahenci = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(sWyszukujPo, NexoRozpoznajKontrahentaPo.NIP);
                        if (kontrahenci != null)
                        {
                            czyIstnieje = true;
                        }
                    }
                    catch { }
                }

                // The condition reduces to this: create when nothing was found, update when
                // something was found and bAktualizowac is set. Example: found = true and
                // bAktualizowac = false gives false || false, so the row goes to the skip branch.
                if ((!czyIstnieje) && (true) || (czyIstnieje) && (bAktualizowac))
                {
                    // sWynik starts here with the line number, the action and a key. The final
                    // status ("OK" or the save errors) is appended after Zapisz.
                    if (!czyIstnieje)
                    {
                        // UtworzFirme creates a company record. The add message names the Symbol
                        // cell, while the update messages name the search key.
                        podmiot = p.UtworzFirme();
                        sWynik = string.Format("linia: {0} {1} {2} - ", linia, "Dodawanie", sSymbol);
                    }
                    else
                    {
                        // wybieramy podmiot zgodnie z wyszukiwanie po: the first enabled search
                        // that finds the client, in the order symbol, name, NIP.
                        if (parametryNexo.WyszukajPoSymbolu)
                        {
                            // The search order is symbol, then name, then NIP. Each later branch
                            // runs only while podmiot is still null.
                            podmiot = p.Znajdz(sWyszukujPo);
                            sWynik = string.Format("linia: {0} {1} {2} - ", linia, "Aktualizowanie", sWyszukujPo);
                        }
                        if (podmiot == null && parametryNexo.WyszukujPoNazwie)
                        {
                            // Single throws unless exactly one record has this short name. Two
                            // clients sharing a name therefore send the row to the outer catch,
                            // which counts it as skipped and rethrows.
                            podmiot = p.Znajdz(p.Dane.Wszystkie().Single(z => z.NazwaSkrocona == sWyszukujPo));
                            sWynik = string.Format("linia: {0} {1} {2} - ", linia, "Aktualizowanie", sWyszukujPo);
                        }
                        if (podmiot == null && parametryNexo.WyszukujPoNIP)
                        {
                            try
                            {
                                // The record is the client the NIP existence check above found.
                                podmiot = p.Znajdz(NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(sWyszukujPo, NexoRozpoznajKontrahentaPo.NIP));
                                sWynik = string.Format("linia: {0} {1} {2} - ", linia, "Aktualizowanie", sWyszukujPo);
                            }
                            catch (Exception ex) { sWynik = sWynik + ex.Message; }
                        }
                    }
                    // Nazwa
                    string sIn = "";
                    // Rule for the scalar fields: reset sIn, read the column, and assign only
                    // non-empty text. A missing column or a DBNull cell gives an empty string, so
                    // on update a blank cell keeps the stored value.
                    try { sIn = ""; sIn = Convert.ToString(dr["Nazwa"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        podmiot.Dane.NazwaSkrocona = sIn;
                    }
                    // NazwaPelna
                    try { sIn = ""; sIn = Convert.ToString(dr["NazwaPelna"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        podmiot.Dane.Firma.Nazwa = sIn;
                    }

                    // Symbol
                    try { sIn = ""; sIn = Convert.ToString(dr["Symbol"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        podmiot.Dane.Sygnatura.PelnaSygnatura = sIn;
                    }
                    // NIP
                    try { sIn = ""; sIn = Convert.ToString(dr["NIP"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        podmiot.Dane.NIP = sIn;
                    }
                    // Adres
                    string sUlica_gl = "";
                    string sNrDomu_gl = "";
                    string sNrLokalu_gl = "";
                    string sKodPocztowy_gl = "";
                    string sMiejscowosc_gl = "";
                    string sWojewodztwo_gl = "";
                    string sPoczta_gl = "";
                    string sKraj_gl = "";
                    try { sUlica_gl = Convert.ToString(dr["Ulica"]); } catch { }
                    try { sNrDomu_gl = Convert.ToString(dr["NrDomu"]); } catch { }
                    try { sNrLokalu_gl = Convert.ToString(dr["NrLokalu"]); } catch { }
                    try { sKodPocztowy_gl = Convert.ToString(dr["KodPocztowy"]); } catch { }
                    try { sMiejscowosc_gl = Convert.ToString(dr["Miasto"]); } catch { }
                    try { sWojewodztwo_gl = Convert.ToString(dr["Wojewodztwo"]); } catch { }
                    try { sPoczta_gl = Convert.ToString(dr["Poczta"]); } catch { }
                    try { sKraj_gl = Convert.ToString(dr["Kraj"]); } catch { }

                    // Unlike the scalar fields, the address parts are assigned even when empty, so
                    // on update blank address cells write blanks into the main address. DodajAdres
                    // is called on every run, for new and existing clients alike.
                    var adres = podmiot.DodajAdres(typyadresow.DaneDomyslne.Glowny);
                    adres.Szczegoly.KodPocztowy = sKodPocztowy_gl;
                    adres.Szczegoly.Miejscowosc = sMiejscowosc_gl;
                    adres.Szczegoly.NrDomu = sNrDomu_gl;
                    adres.Szczegoly.NrLokalu = sNrLokalu_gl;
                    adres.Szczegoly.Ulica = sUlica_gl;
                    adres.Szczegoly.Poczta = sPoczta_gl;
                    // Province and country are looked up by the cell text. Text that Znajdz does
                    // not resolve leaves the address's current value as it is.
                    if (!string.IsNullOrEmpty(sWojewodztwo_gl))
                    {
                        var dWojewodztwo_gl = wojewodztwa.Znajdz(sWojewodztwo_gl);
                        if (dWojewodztwo_gl != null)
                        {
                            adres.Szczegoly.Wojewodztwo = dWojewodztwo_gl.Dane;
                        }
                    }

                    if (sKraj_gl != "")
                    {
                        var oPanstwo_gl = panstwa.Znajdz(sKraj_gl);
                        if (oPanstwo_gl != null)
                        {
                            adres.Panstwo = oPanstwo_gl.Dane;
                        }
                    }

                    // Adres Dodatkowy
                    string sNazwaDodatkowa_ad = "";
                    string sUlica_ad = "";
                    string sNrDomu_ad = "";
                    string sKodPocztowy_ad = "";
                    string sNrLokalu_ad = "";
                    string sMiejscowosc_ad = "";
                    string sPoczta_ad = "";
                    string swojewodztwoDodatkowe_ad = "";
                    string sPanstwoDodatkowe_ad = "";
                    string sTypAdresu = "";
                    try { sNazwaDodatkowa_ad = Convert.ToString(dr["NazwaDodatkowa"]); } catch { }
                    try { sUlica_ad = Convert.ToString(dr["UlicaDodatkowa"]); } catch { }
                    try { sNrDomu_ad = Convert.ToString(dr["NrDomuDodatkowy"]); } catch { }
                    try { sKodPocztowy_ad = Convert.ToString(dr["KodPocztowyDodatkowy"]); } catch { }
                    try { sNrLokalu_ad = Convert.ToString(dr["NrLokaluDodatkowy"]); } catch { }
                    try { sMiejscowosc_ad = Convert.ToString(dr["MiejscowoscDodatkowa"]); } catch { }
                    try { sPoczta_ad = Convert.ToString(dr["PocztaDodatkowa"]); } catch { }
                    try { swojewodztwoDodatkowe_ad = Convert.ToString(dr["WojewodztwoDodatkowe"]); } catch { }
                    try { sPanstwoDodatkowe_ad = Convert.ToString(dr["PanstwoDodatkowe"]); } catch { }
                    // The second address type defaults to Korespondencyjny. Only the exact texts
                    // "do wysyłki" or "do wysylki" select DoWysylki. The comparison is
                    // case-sensitive, so "Do wysyłki", any other text or a missing TypAdresu
                    // column all keep Korespondencyjny.
                    var typadresu = typyadresow.DaneDomyslne.Korespondencyjny;
                    try
                    {
                        sTypAdresu = Convert.ToString(dr["TypAdresu"]);
                        if (sTypAdresu == "korespondencyjny")
                        {
                            typadresu = typyadresow.DaneDomyslne.Korespondencyjny;
                        }
                        else if (sTypAdresu == "do wysyłki" || sTypAdresu == "do wysylki")
                        {
                            typadresu = typyadresow.DaneDomyslne.DoWysylki;
                        }
                    }
                    catch { }
                    // The second address is added on every run, even when all its cells are empty.
                    // Its name is set first and the country is resolved before the detail fields.
                    var adres_dod = podmiot.DodajAdres(typadresu);
                    adres_dod.Nazwa = sNazwaDodatkowa_ad;

                    // The country of the second address is resolved by name as for the main one.
                    // Unmatched text keeps whatever Panstwo the new address already has.
                    if (sPanstwoDodatkowe_ad != "")
                    {
                        var oPanstwo_ad = panstwa.Znajdz(sPanstwoDodatkowe_ad);
                        if (oPanstwo_ad != null)
                        {
                            adres_dod.Panstwo = oPanstwo_ad.Dane;
                        }
                    }
                    adres_dod.Szczegoly.KodPocztowy = sKodPocztowy_ad;
                    adres_dod.Szczegoly.Miejscowosc = sMiejscowosc_ad;
                    adres_dod.Szczegoly.NrDomu = sNrDomu_ad;
                    adres_dod.Szczegoly.NrLokalu = sNrLokalu_ad;
                    adres_dod.Szczegoly.Ulica = sUlica_ad;
                    adres_dod.Szczegoly.Poczta = sPoczta_ad;
                    // Same province rule as the main address: empty text skips the lookup, and an
                    // unresolved name leaves the field unchanged.
                    if (!string.IsNullOrEmpty(swojewodztwoDodatkowe_ad))
                    {
                        var dWojewodztwo_ad = wojewodztwa.Znajdz(swojewodztwoDodatkowe_ad);
                        if (dWojewodztwo_ad != null)
                        {
                            adres_dod.Szczegoly.Wojewodztwo = dWojewodztwo_ad.Dane;
                        }
                    }

                    try { sIn = ""; sIn = Convert.ToString(dr["Uwagi"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        podmiot.Dane.Uwagi = sIn;
                    }
                    // Potencjalny
                    try { sIn = ""; sIn = Convert.ToString(dr["Klient"]); } catch { }
                    // Client status is compared after ToLower. "potencjalny" or "p" sets 2,
                    // "standardowy" or "s" sets 0, and any other text leaves StatusKlienta as it
                    // was.
                    if (sIn.Length > 0)
                    {
                        if (sIn.ToLower() == "potencjalny" || sIn.ToLower() == "p")
                        {
                            podmiot.Dane.StatusKlienta = 2;
                        }
                        else if (sIn.ToLower() == "standardowy" || sIn.ToLower() == "s")
                        {
                            podmiot.Dane.StatusKlienta = 0;
                        }
                    }
                    // Grupa
                    try { sIn = ""; sIn = Convert.ToString(dr["Grupa"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        // An unknown group name is created through DodajGrupe only when
                        // DodawanieGrup is on. Otherwise the cell is ignored and the client gets
                        // no group from it. A found group is added by its Dane.
                        var iGrupa = grupy.Znajdz(sIn);
                        if (iGrupa == null)
                        {
                            // dodawanie nowej grupy jeżeli jest parametr dodawania grup
                            if (parametryNexo.DodawanieGrup)
                            {
                                podmiot.Dane.Grupy.Add(DodajGrupe(sIn, sfera));
                            }
                        }
                        else
                        {
                            podmiot.Dane.Grupy.Add(iGrupa.Dane);
                        }
                    }

                    // Regon
                    try { sIn = ""; sIn = Convert.ToString(dr["REGON"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        podmiot.Dane.Firma.REGON = sIn;
                    }
                    // KRS
                    try { sIn = ""; sIn = Convert.ToString(dr["KRS"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        podmiot.Dane.Firma.KRS = sIn;
                    }
                    // CzynnyPodatnikVAT
                    try { sIn = ""; sIn = Convert.ToString(dr["CzynnyPodatnikVAT"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        // ZamienStringNaBool maps only 1, true, tak and t (case and spaces
                        // ignored) to true. Any other non-empty text, such as "nie" or "yes",
                        // stores false.
                        podmiot.Dane.Firma.CzynnyPlatnikVat = ZamienStringNaBool(sIn);
                    }
                    // Metoda rozliczania VAT
                    try { sIn = ""; sIn = Convert.ToString(dr["MetodaRozliczaniaVAT"]); } catch { }
                    if (sIn.Length > 0)
                    {
                        // memoriałowa, memorialowa or m clears MetodaKasowa, and kasowa or k sets
                        // it. These are compared after ToLower. Any other text leaves the flag
                        // untouched.
                        if (sIn.ToLower() == "memoriałowa" || sIn.ToLower() == "memorialowa" || sIn.ToLower() == "m")
                        {
                            podmiot.Dane.MetodaKasowa = false;
                        }
                        else if (sIn.ToLower() == "kasowa" || sIn.ToLower() == "k")
                        {
                            podmiot.Dane.MetodaKasowa = true;
                        }
                    }
                    // NIPUE
                    try { sIn = ""; sIn = Convert.ToString(dr["VATIN"]); } catch { }
                    // The VATIN column fills NIPUE, under the same non-empty rule as the other
                    // scalar fields.
                    if (sIn.Length > 0)
                    {
                        podmiot.Dane.NIPUE = sIn;
                    }
                    // procedura sprzedaży jpk
                    List<string> ListaGrupJPK = new List<string>();
                    // Up to five sales procedure codes are collected. Each column is read on its
                    // own, so blank or missing columns between filled ones are simply passed over.
                    try { sIn = ""; sIn = Convert.ToString(dr["ProceduraSprzedazyJPK1"]); if (sIn.Length > 0) { ListaGrupJPK.Add(sIn); } } catch { }
                    try { sIn = ""; sIn = Convert.ToString(dr["ProceduraSprzedazyJPK2"]); if (sIn.Length > 0) { ListaGrupJPK.Add(sIn); } } catch { }
                    try { sIn = ""; sIn = Convert.ToString(dr["ProceduraSprzedazyJPK3"]); if (sIn.Length > 0) { ListaGrupJPK.Add(sIn); } } catch { }
                    try { sIn = ""; sIn = Convert.ToString(dr["ProceduraSprzedazyJPK4"]); if (sIn.Length > 0) { ListaGrupJPK.Add(sIn); } } catch { }
                    try { sIn = ""; sIn = Convert.ToString(dr["ProceduraSprzedazyJPK5"]); if (sIn.Length > 0) { ListaGrupJPK.Add(sIn); } } catch { }
                    if (ListaGrupJPK.Count > 0)
                    {
                        try
                        {
                            var TmpProceduraJPKSprzedazy = podmiot.Dane.ProceduraJPKSprzedazy;
                            // With AktualizacjaUsunGrupyJpk, the stored sum is zeroed first, so
                            // the result holds only this row's codes. Without it, the codes are
                            // merged into the existing sum. Clearing happens only when at least
                            // one code was given.
                            if (parametryNexo.AktualizacjaUsunGrupyJpk)
                            {
                                podmiot.Dane.ProceduraJPKSprzedazy = 0;
                            }
                            for (int iGrupaJPK = 0; iGrupaJPK < ListaGrupJPK.Count; iGrupaJPK++)
                            {
                                try
                                {
                                    // The stored value is a sum of distinct power-of-two flags,
                                    // and a code's flag is added only if ListaDodanychGTU does not
                                    // already list it. Example: stored 5 (flags 4 and 1). "TP"
                                    // maps to 4, which is listed, so nothing changes. "EE" maps to
                                    // 2, which is not listed, so FirstOrDefault yields 0 and the
                                    // sum becomes 7. An unknown code maps to 0, passes the test
                                    // and adds 0.
                                    if (ListaDodanychGTU(podmiot.Dane.ProceduraJPKSprzedazy).Where(x => x == ZamienStringNaGTU(ListaGrupJPK[iGrupaJPK])).FirstOrDefault() == 0)
                                    {
                                        podmiot.Dane.ProceduraJPKSprzedazy = podmiot.Dane.ProceduraJPKSprzedazy + ZamienStringNaGTU(ListaGrupJPK[iGrupaJPK]);
                                    }
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                    // procedura zakupu jpk
                    List<string> ListaGrupJPKZakpupu = new List<string>();
                    // Only two purchase procedure columns are read. The clearing and merge rules
                    // are the same as for sales, applied to ProceduraJPKZakupu.
                    try { sIn = ""; sIn = Convert.ToString(dr["ProceduraZakupuJPK1"]); if (sIn.Length > 0) { ListaGrupJPKZakpupu.Add(sIn); } } catch { }
                    try { sIn = ""; sIn = Convert.ToString(dr["ProceduraZakupuJPK2"]); if (sIn.Length > 0) { ListaGrupJPKZakpupu.Add(sIn); } } catch { }
                    if (ListaGrupJPKZakpupu.Count > 0)
                    {
                        try
                        {
                            var TmpProceduraJPKZakupu = podmiot.Dane.ProceduraJPKZakupu;
                            if (parametryNexo.AktualizacjaUsunGrupyJpk)
                            {
                                podmiot.Dane.ProceduraJPKZakupu = 0;
                            }
                            for (int iGrupaJPKZakupu = 0; iGrupaJPKZakupu < ListaGrupJPKZakpupu.Count; iGrupaJPKZakupu++)
                            {
                                try
                                {
                                    if (ListaDodanychGTU(podmiot.Dane.ProceduraJPKZakupu).Where(x => x == ZamienStringNaGTU(ListaGrupJPKZakpupu[iGrupaJPKZakupu])).FirstOrDefault() == 0)
                                    {
                                        podmiot.Dane.ProceduraJPKZakupu = podmiot.Dane.ProceduraJPKZakupu + ZamienStringNaGTU(ListaGrupJPKZakpupu[iGrupaJPKZakupu]);
                                    }
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                    // Kontakty
                    string sNumerLubAdres = "";
                    string sRodzaj = "";
                    string sKontaktPodstawowy = "";
                    try { sNumerLubAdres = Convert.ToString(dr["NumerLubAdres"]); } catch { }
                    try { sRodzaj = Convert.ToString(dr["Rodzaj"]); } catch { }
                    try { sKontaktPodstawowy = Convert.ToString(dr["KontaktPodstawowy"]); } catch { }

                    // At most one contact per row, built only when both the kind and the value are
                    // non-empty. It is always added as a new Kontakt, on update too. Existing
                    // contacts are not compared with the value.
                    if (sRodzaj.Length > 0 && sNumerLubAdres.Length > 0)
                    {
                        var rodzaj_kt = rodzajeKontaktuDD.Telefon; // domyślnie telefon
                        // Kind names must match exactly, case included. Any other text, such as
                        // "Telefon" or "email", keeps the Telefon default.
                        switch (sRodzaj)
                        {
                            case "telefon":
                                rodzaj_kt = rodzajeKontaktuDD.Telefon;
                                break;
                            case "e-mail":
                                rodzaj_kt = rodzajeKontaktuDD.Email;
                                break;
                            case "fax":
                                rodzaj_kt = rodzajeKontaktuDD.Fax;
                                break;
                            case "GaduGadu":
                                rodzaj_kt = rodzajeKontaktuDD.GaduGadu;
                                break;
                            case "Skype":
                                rodzaj_kt = rodzajeKontaktuDD.Skype;
                                break;
                            case "strona internetowa":
                                rodzaj_kt = rodzajeKontaktuDD.StronaInternetowa;
                                break;
                            default:
                                break;
                        }
                        if (!string.IsNullOrEmpty(sNumerLubAdres))
                        {
                            var kontakt = new Kontakt();
                            podmiot.Dane.Kontakty.Add(kontakt);

                            kontakt.Rodzaj = rodzaj_kt;
                            kontakt.Wartosc = sNumerLubAdres;
                            // The new contact is already in the collection, so the loop unmarks it
                            // along with all others before it is marked. The client then has
                            // exactly one primary contact. When the cell is not true, the new
                            // contact is non-primary and the others are left as they were.
                            if (ZamienStringNaBool(sKontaktPodstawowy))
                            {
                                foreach (var item in podmiot.Dane.Kontakty)
                                {
                                    item.Podstawowy = false;
                                }
                            }
                            kontakt.Podstawowy = ZamienStringNaBool(sKontaktPodstawowy);
                        }
                    }
                    // Zdjecia
                    bool bBrakZdjecie1 = false;
                    bool bBrakZdjecie2 = false;
                    bool bBrakZdjecie3 = false;
                    bool bBrakZdjecie4 = false;
                    bool bBrakZdjecie5 = false;
                    // Each flag is true when the matching photo column holds text. A missing
                    // column leaves it false.
                    try { bBrakZdjecie1 = Convert.ToString(dr["Zdjecie1"]).Length > 0; } catch { }
                    try { bBrakZdjecie2 = Convert.ToString(dr["Zdjecie2"]).Length > 0; } catch { }
                    try { bBrakZdjecie3 = Convert.ToString(dr["Zdjecie3"]).Length > 0; } catch { }
                    try { bBrakZdjecie4 = Convert.ToString(dr["Zdjecie4"]).Length > 0; } catch { }
                    try { bBrakZdjecie5 = Convert.ToString(dr["Zdjecie5"]).Length > 0; } catch { }

                    // With AktualizacjaZdjecia and at least one photo cell filled, every media
                    // document of the client is removed, not only the numbered photos. ToList
                    // takes a snapshot so removal does not disturb the enumeration.
                    if (parametryNexo.AktualizacjaZdjecia)
                    {
                        if (bBrakZdjecie1 || bBrakZdjecie2 || bBrakZdjecie3 || bBrakZdjecie4 || bBrakZdjecie5)
                        {
                            podmiot.MediaDokumenty().ToList().ForEach(z => { podmiot.MediaDokumenty().Remove(z); });
                        }
                    }

                    string sNazwaZdjecia = "";
                    try { sNazwaZdjecia = ""; sNazwaZdjecia = Convert.ToString(dr["Zdjecie1"]); } catch { }
                    if (sNazwaZdjecia.Length > 0)
                    {
                        try
                        {
                            // A photo slot is keyed by its Opis "Zdjęcie 1", and an existing
                            // document with that description is replaced. SingleOrDefault throws
                            // if two documents share it, and the empty catch then skips the slot.
                            var z = podmiot.MediaDokumenty().SingleOrDefault(x => x.Opis == "Zdjęcie 1");
                            if (z != null)
                            {
                                podmiot.MediaDokumenty().Remove(z);
                            }

                            // The name is the last backslash-separated segment up to its first
                            // dot, and the type is the text after the last dot. Example:
                            // C:\foto\logo.v2.png gives name "logo" and type "png". Forward
                            // slashes are not split on.
                            string sNazwaPliku1 = sNazwaZdjecia.Split('\\').Last().Split('.').First();
                            string sTypPliku1 = sNazwaZdjecia.Split('.').Last();
                            // The Bitmap is loaded only for its width and height. A missing file
                            // or a non-image throws here, and the slot is skipped with nothing
                            // written to sWynik.
                            var bmp1 = new Bitmap(sNazwaZdjecia);
                            FileInfo fi1 = new FileInfo(sNazwaZdjecia);

                            var obj = podmiot.MediaDokumenty().UtworzMediaDokument();
                            obj.Dane.Nazwa = sNazwaPliku1;
                            obj.Dane.Opis = "Zdjęcie 1";
                            obj.Dane.Szerokosc = bmp1.Width;
                            obj.Dane.Wysokosc = bmp1.Height;
                            obj.Dane.Typ = sTypPliku1;
                            obj.Dane.Rozmiar = fi1.Length;
                            obj.Dane.DokumentZawartosc = new DokumentZawartosc();
                            // The whole file's bytes go into a new DokumentZawartosc, and Rozmiar
                            // is the FileInfo length of the same path.
                            obj.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwaZdjecia);
                        }
                        catch { }
                    }

                    sNazwaZdjecia = "";
                    try { sNazwaZdjecia = ""; sNazwaZdjecia = Convert.ToString(dr["Zdjecie2"]); } catch { }
                    if (sNazwaZdjecia.Length > 0)
                    {
                        try
                        {
                            // Slot 2 repeats the slot 1 steps, keyed by Opis "Zdjęcie 2" and read
                            // from Zdjecie2. A failure affects only this slot.
                            var z = podmiot.MediaDokumenty().SingleOrDefault(x => x.Opis == "Zdjęcie 2");
                            if (z != null)
                            {
                                podmiot.MediaDokumenty().Remove(z);
                            }

                            string sNazwaPliku1 = sNazwaZdjecia.Split('\\').Last().Split('.').First();
                            string sTypPliku1 = sNazwaZdjecia.Split('.').Last();
                            var bmp1 = new Bitmap(sNazwaZdjecia);
                            FileInfo fi1 = new FileInfo(sNazwaZdjecia);

                            var obj = podmiot.MediaDokumenty().UtworzMediaDokument();
                            obj.Dane.Nazwa = sNazwaPliku1;
                            obj.Dane.Opis = "Zdjęcie 2";
                            obj.Dane.Szerokosc = bmp1.Width;
                            obj.Dane.Wysokosc = bmp1.Height;
                            obj.Dane.Typ = sTypPliku1;
                            obj.Dane.Rozmiar = fi1.Length;
                            obj.Dane.DokumentZawartosc = new DokumentZawartosc();
                            obj.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwaZdjecia);
                        }
                        catch { }
                    }

                    sNazwaZdjecia = "";
                    try { sNazwaZdjecia = ""; sNazwaZdjecia = Convert.ToString(dr["Zdjecie3"]); } catch { }
                    if (sNazwaZdjecia.Length > 0)
                    {
                        try
                        {
                            // Slot 3 repeats the same steps for Zdjecie3 and Opis "Zdjęcie 3".
                            var z = podmiot.MediaDokumenty().SingleOrDefault(x => x.Opis == "Zdjęcie 3");
                            if (z != null)
                            {
                                podmiot.MediaDokumenty().Remove(z);
                            }

                            string sNazwaPliku1 = sNazwaZdjecia.Split('\\').Last().Split('.').First();
                            string sTypPliku1 = sNazwaZdjecia.Split('.').Last();
                            var bmp1 = new Bitmap(sNazwaZdjecia);
                            FileInfo fi1 = new FileInfo(sNazwaZdjecia);

                            var obj = podmiot.MediaDokumenty().UtworzMediaDokument();
                            obj.Dane.Nazwa = sNazwaPliku1;
                            obj.Dane.Opis = "Zdjęcie 3";
                            obj.Dane.Szerokosc = bmp1.Width;
                            obj.Dane.Wysokosc = bmp1.Height;
                            obj.Dane.Typ = sTypPliku1;
                            obj.Dane.Rozmiar = fi1.Length;
                            obj.Dane.DokumentZawartosc = new DokumentZawartosc();
                            obj.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwaZdjecia);
                        }
                        catch { }
                    }

                    sNazwaZdjecia = "";
                    try { sNazwaZdjecia = ""; sNazwaZdjecia = Convert.ToString(dr["Zdjecie4"]); } catch { }
                    if (sNazwaZdjecia.Length > 0)
                    {
                        try
                        {
                            // Slot 4 repeats the same steps for Zdjecie4 and Opis "Zdjęcie 4".
                            var z = podmiot.MediaDokumenty().SingleOrDefault(x => x.Opis == "Zdjęcie 4");
                            if (z != null)
                            {
                                podmiot.MediaDokumenty().Remove(z);
                            }

                            string sNazwaPliku1 = sNazwaZdjecia.Split('\\').Last().Split('.').First();
                            string sTypPliku1 = sNazwaZdjecia.Split('.').Last();
                            var bmp1 = new Bitmap(sNazwaZdjecia);
                            FileInfo fi1 = new FileInfo(sNazwaZdjecia);

                            var obj = podmiot.MediaDokumenty().UtworzMediaDokument();
                            obj.Dane.Nazwa = sNazwaPliku1;
                            obj.Dane.Opis = "Zdjęcie 4";
                            obj.Dane.Szerokosc = bmp1.Width;
                            obj.Dane.Wysokosc = bmp1.Height;
                            obj.Dane.Typ = sTypPliku1;
                            obj.Dane.Rozmiar = fi1.Length;
                            obj.Dane.DokumentZawartosc = new DokumentZawartosc();
                            obj.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwaZdjecia);
                        }
                        catch { }
                    }

                    sNazwaZdjecia = "";
                    try { sNazwaZdjecia = ""; sNazwaZdjecia = Convert.ToString(dr["Zdjecie5"]); } catch { }
                    if (sNazwaZdjecia.Length > 0)
                    {
                        try
                        {
                            // Slot 5 repeats the same steps for Zdjecie5 and Opis "Zdjęcie 5".
                            var z = podmiot.MediaDokumenty().SingleOrDefault(x => x.Opis == "Zdjęcie 5");
                            if (z != null)
                            {
                                podmiot.MediaDokumenty().Remove(z);
                            }

                            string sNazwaPliku1 = sNazwaZdjecia.Split('\\').Last().Split('.').First();
                            string sTypPliku1 = sNazwaZdjecia.Split('.').Last();
                            var bmp1 = new Bitmap(sNazwaZdjecia);
                            FileInfo fi1 = new FileInfo(sNazwaZdjecia);

                            var obj = podmiot.MediaDokumenty().UtworzMediaDokument();
                            obj.Dane.Nazwa = sNazwaPliku1;
                            obj.Dane.Opis = "Zdjęcie 5";
                            obj.Dane.Szerokosc = bmp1.Width;
                            obj.Dane.Wysokosc = bmp1.Height;
                            obj.Dane.Typ = sTypPliku1;
                            obj.Dane.Rozmiar = fi1.Length;
                            obj.Dane.DokumentZawartosc = new DokumentZawartosc();
                            obj.Dane.DokumentZawartosc.Dane = File.ReadAllBytes(sNazwaZdjecia);
                        }
                        catch { }
                    }
                    // Cechy
                    if (parametryNexo.AktualizacjaCechy)
                    {
                        // With AktualizacjaCechy, every current feature is removed before the
                        // row's features are added. Without it, the row's features are added next
                        // to the existing ones. Clearing happens even when all five feature cells
                        // are empty.
                        podmiot.Dane.Cechy.ToList().ForEach(z => { podmiot.Dane.Cechy.Remove(z); });
                    }
                    string cecha1 = "";
                    string cecha2 = "";
                    string cecha3 = "";
                    string cecha4 = "";
                    string cecha5 = "";

                    try { cecha1 = ""; cecha1 = Convert.ToString(dr["Cecha1"]); } catch { }
                    try { cecha2 = ""; cecha2 = Convert.ToString(dr["Cecha2"]); } catch { }
                    try { cecha3 = ""; cecha3 = Convert.ToString(dr["Cecha3"]); } catch { }
                    try { cecha4 = ""; cecha4 = Convert.ToString(dr["Cecha4"]); } catch { }
                    try { cecha5 = ""; cecha5 = Convert.ToString(dr["Cecha5"]); } catch { }

                    ICecha InfoCecha = null;
                    if (!string.IsNullOrEmpty(cecha1))
                    {
                        // Each feature is looked up by name. A missing one is always created
                        // through DodajCeche, with no parameter gate such as groups have.
                        InfoCecha = cechy.Znajdz(cecha1);
                        podmiot.Dane.Cechy.Add(InfoCecha == null ? DodajCeche(cecha1) : InfoCecha.Dane);
                    }
                    if (!string.IsNullOrEmpty(cecha2))
                    {
                        InfoCecha = cechy.Znajdz(cecha2);
                        podmiot.Dane.Cechy.Add(InfoCecha == null ? DodajCeche(cecha2) : InfoCecha.Dane);
                    }
                    if (!string.IsNullOrEmpty(cecha3))
                    {
                        InfoCecha = cechy.Znajdz(cecha3);
                        podmiot.Dane.Cechy.Add(InfoCecha == null ? DodajCeche(cecha3) : InfoCecha.Dane);
                    }
                    if (!string.IsNullOrEmpty(cecha4))
                    {
                        InfoCecha = cechy.Znajdz(cecha4);
                        podmiot.Dane.Cechy.Add(InfoCecha == null ? DodajCeche(cecha4) : InfoCecha.Dane);
                    }
                    if (!string.IsNullOrEmpty(cecha5))
                    {
                        InfoCecha = cechy.Znajdz(cecha5);
                        podmiot.Dane.Cechy.Add(InfoCecha == null ? DodajCeche(cecha5) : InfoCecha.Dane);
                    }
                    // Pola własne
                    try
                    {
                        // Custom fields 1 to 8 follow the scalar rule: only non-empty text is
                        // written, and each field has its own try, so one failure does not stop
                        // the rest.
                        sIn = ""; sIn = Convert.ToString(dr["PoleWlasne1"]);
                        if (sIn.Length > 0)
                        {
                            podmiot.Dane.PolaWlasne.PoleWlasne1 = sIn;
                        }
                    }
                    catch { }
                    try
                    {
                        sIn = ""; sIn = Convert.ToString(dr["PoleWlasne2"]);
                        if (sIn.Length > 0)
                        {
                            podmiot.Dane.PolaWlasne.PoleWlasne2 = sIn;
                        }
                    }
                    catch { }
                    try
                    {
                        sIn = ""; sIn = Convert.ToString(dr["PoleWlasne3"]);
                        if (sIn.Length > 0)
                        {
                            podmiot.Dane.PolaWlasne.PoleWlasne3 = sIn;
                        }
                    }
                    catch { }
                    try
                    {
                        sIn = ""; sIn = Convert.ToString(dr["PoleWlasne4"]);
                        if (sIn.Length > 0)
                        {
                            podmiot.Dane.PolaWlasne.PoleWlasne4 = sIn;
                        }
                    }
                    catch { }
                    try
                    {
                        sIn = ""; sIn = Convert.ToString(dr["PoleWlasne5"]);
                        if (sIn.Length > 0)
                        {
                            podmiot.Dane.PolaWlasne.PoleWlasne5 = sIn;
                        }
                    }
                    catch { }
                    try
                    {
                        sIn = ""; sIn = Convert.ToString(dr["PoleWlasne6"]);
                        if (sIn.Length > 0)
                        {
                            podmiot.Dane.PolaWlasne.PoleWlasne6 = sIn;
                        }
                    }
                    catch { }
                    try
                    {
                        sIn = ""; sIn = Convert.ToString(dr["PoleWlasne7"]);
                        if (sIn.Length > 0)
                        {
                            podmiot.Dane.PolaWlasne.PoleWlasne7 = sIn;
                        }
                    }
                    catch { }
                    try
                    {
                        sIn = ""; sIn = Convert.ToString(dr["PoleWlasne8"]);
                        if (sIn.Length > 0)
                        {
                            podmiot.Dane.PolaWlasne.PoleWlasne8 = sIn;
                        }
                    }
                    catch { }
                    // NEXO 4.0 ZAAWANSOWANE POLA WŁASNE
                    try
                    {
                        List<string> listaDancyhPolWlasnych = new List<string>();
                        IZaawansowanePoleWlasne poleWlasne;
                        // Advanced fields are handled only when the Podmiot type both supports and
                        // has them. PosiadaZaawansowanePolaWlasne is called only after support is
                        // confirmed.
                        IZaawansowanePolaWlasne zaawansowanePolaWlasne = sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                        bool czyObslugujeZaawansowanePolaWlasne = zaawansowanePolaWlasne.ObslugujeZaawansowanePolaWlasne(typeof(Podmiot));
                        bool czyPosiadaZaawansowanePolaWlasne = false;
                        if (czyObslugujeZaawansowanePolaWlasne)
                        {
                            czyPosiadaZaawansowanePolaWlasne = zaawansowanePolaWlasne.PosiadaZaawansowanePolaWlasne(typeof(Podmiot));
                        }

                        if (czyObslugujeZaawansowanePolaWlasne && czyPosiadaZaawansowanePolaWlasne)
                        {
                            // The accessor is bound to this client's data and is used for every
                            // write below. infoPolaWlasne lists the field definitions whose value
                            // columns are probed in the row.
                            var poleWlasneAccessor = NexoHelperClass.Core.NexoHelperClass.AccessorPolWlasnychPodmiot(podmiot.Dane);
                            var infoPolaWlasne = zaawansowanePolaWlasne.PobierzZaawansowanePolaWlasne<Podmiot>().ToList();
                            if (infoPolaWlasne != null)
                            {
                                if (infoPolaWlasne.Count > 0)
                                {
                                    for (int i = 0; i < infoPolaWlasne.Count; i++)
                                    {
                                        string nazwaPolaWlasnego = "";
                                        string tmp = "|";
                                        bool flaga = false;
                                        try { nazwaPolaWlasnego = infoPolaWlasne[i].Nazwa; } catch { }
                                        // The value column is the field name with spaces as "_"
                                        // (the custom-field dialog's key) plus "_Wartosc". A
                                        // missing column throws, flaga stays false, and the field
                                        // is left untouched. An existing but empty cell is still
                                        // passed on as an empty value.
                                        try { string nazwaPola = nazwaPolaWlasnego.Replace(" ", "_") + "_Wartosc"; tmp = tmp + dr[nazwaPola].ToString(); flaga = true; } catch { }
                                        if (flaga == true)
                                        {
                                            // fraza is "name|value", with the separator already at
                                            // the front of tmp. Example: field "Kolor" with cell
                                            // "red" gives "Kolor|red".
                                            string fraza = nazwaPolaWlasnego + tmp;
                                            listaDancyhPolWlasnych.Add(fraza);
                                        }
                                    }
                                    if (listaDancyhPolWlasnych.Count > 0)
                                    {
                                        for (int j = 0; j < listaDancyhPolWlasnych.Count; j++)
                                        {
                                            // tab[0] is the field name and tab[1] is the cell
                                            // text. A "|" inside the cell splits it again, and
                                            // only the part before it is used as the value.
                                            string[] tab = listaDancyhPolWlasnych[j].Split('|');
                                            // The definition is resolved by name again to learn
                                            // its type and dictionary kind. Fields it does not
                                            // resolve are passed over.
                                            if (zaawansowanePolaWlasne.SprobujPobracZaawansowanePoleWlasne<Podmiot>(tab[0], out poleWlasne))
                                            {
                                                try
                                                {
                                                    // System dictionaries are tried as warehouses, then
                                                    // currencies, then bank accounts, and the first
                                                    // whose calls do not throw sets czyFlaga and ends
                                                    // the chain. Matching ignores case and uses name or
                                                    // symbol (description for accounts). With no match,
                                                    // FirstOrDefault yields the default id, and that id
                                                    // is still written.
                                                    if (poleWlasne.JestReferencjaDoSlownika && (poleWlasne.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.DaneSystemoweMagazynow || poleWlasne.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.SlownikSystemowy))
                                                    {
                                                        // magazyny
                                                        bool czyFlaga = false;
                                                        try
                                                        {
                                                            int id = poleWlasneAccessor.PobierzWartosciTypuSlownikSystemowyMagazynow(tab[0]).
                                                                  ToList().Where(x => (x.Nazwa.ToLower() == tab[1].ToLower()) || (x.Symbol.ToLower() == tab[1].ToLower())).Select(x => x.Id).FirstOrDefault();
                                                            poleWlasneAccessor.UstawWartoscTypuSlownikSystemowyMagazynow(tab[0], id);
                                                            czyFlaga = true;
                                                        }
                                                        catch { }
                                                        // waluty
                                                        try
                                                        {
                                                            if (czyFlaga == false)
                                                            {
                                                                var id = poleWlasneAccessor.PobierzWartosciTypuSlownikSystemowyWalut(tab[0]).ToList().Where(x => (x.Symbol.ToLower() == tab[1].ToLower()) || (x.Nazwa.ToLower() == tab[1].ToLower()))
                                                                 .Select(x => x.Id).FirstOrDefault();
                                                                poleWlasneAccessor.UstawWartoscTypuSlownikSystemowyWalut(tab[0], id);
                                                                czyFlaga = true;
                                                            }
                                                        }
                                                        catch { }
                                                        // rachunki bankowe
                                                        try
                                                        {
                                                            if (czyFlaga == false)
                                                            {
                                                                var id = poleWlasneAccessor.PobierzWartosciTypuSlownikSystemowyRachunkowBankowych(tab[0]).ToList().Where(x => (x.Opis.ToLower() == tab[1].ToLower()) || (x.Nazwa.ToLower() == tab[1].ToLower()))
                                                                 .Select(x => x.Id).FirstOrDefault();
                                                                poleWlasneAccessor.UstawWartoscTypuSlownikSystemowyRachunkowBankowych(tab[0], id);
                                                                czyFlaga = true;
                                                            }
                                                        }
                                                        catch { }
                                                    }
                                                    else if (poleWlasne.JestReferencjaDoSlownika && poleWlasne.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.SlownikWlasny)
                                                    {
                                                        // SlownikWlasny (INT)
                                                        try
                                                        {
                                                            // Own dictionary: the cell is matched against each
                                                            // entry's Wartosc, ignoring case, and the entry's
                                                            // Klucz is stored. With no match, the default key is
                                                            // written.
                                                            var id = poleWlasneAccessor.PobierzWartosciTypuSlownikWlasny(tab[0], true).ToList().Where(x => x.Wartosc.ToLower() == tab[1].ToLower())
                                                                               .Select(x => x.Klucz).FirstOrDefault();
                                                            poleWlasneAccessor.UstawWartoscTypuSlownikWlasny(tab[0], id);
                                                        }
                                                        catch { }
                                                    }
                                                    else if (poleWlasne.JestReferencjaDoSlownika && poleWlasne.RodzajSlownika == RodzajSlownikowegoZrodlaDanych.SlownikZSql)
                                                    {
                                                        // SQL //
                                                        bool czyFlaga = false;
                                                        //SQL - GUID
                                                        try
                                                        {
                                                            if (czyFlaga == false)
                                                            {
                                                                // SQL dictionaries are tried with GUID keys first.
                                                                // The INT-keyed read runs only if the GUID path
                                                                // threw. Both use the same case-insensitive Wartosc
                                                                // match.
                                                                var id = poleWlasneAccessor.PobierzWartosciTypuSlownikWlasnySqlByGuid(tab[0], true).ToList().Where(x => x.Wartosc.ToLower() == tab[1].ToLower())
                                                                               .Select(x => x.Klucz).FirstOrDefault();
                                                                poleWlasneAccessor.UstawWartoscTypuSlownikWlasnySqlByGuid(tab[0], id); czyFlaga = true;
                                                            }
                                                        }
                                                        catch { }
                                                        //SQL - INT
                                                        try
                                                        {
                                                            if (czyFlaga == false)
                                                            {
                                                                var id = poleWlasneAccessor.PobierzWartosciTypuSlownikWlasnySqlByInt(tab[0], true).ToList().Where(x => x.Wartosc.ToLower() == tab[1].ToLower())
                                                                               .Select(x => x.Klucz).FirstOrDefault();
                                                                poleWlasneAccessor.UstawWartoscTypuSlownikWlasnySqlByInt(tab[0], id); czyFlaga = true;
                                                            }
                                                        }
                                                        catch { }
                                                    }
                                                    else if (poleWlasne.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.Tekst || poleWlasne.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.MultiTekst || poleWlasne.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.SlownikWlasny)
                                                    {
                                                        // Scalar types are set directly from the text. A
                                                        // parse failure in any branch below throws into the
                                                        // catch around this field, so it is skipped and the
                                                        // remaining fields still run.
                                                        poleWlasneAccessor.UstawWartoscTypuTekst(tab[0], tab[1]);
                                                    }
                                                    else if (poleWlasne.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.LiczbaRzeczywista) //DECIMAL
                                                    {
                                                        // Dots become commas before Convert.ToDecimal, which
                                                        // parses with the current culture. Example: "12.5"
                                                        // becomes "12,5", which a comma-decimal culture
                                                        // reads as 12.5.
                                                        poleWlasneAccessor.UstawWartoscTypuLiczbaRzeczywista(tab[0], Convert.ToDecimal(tab[1].Replace(".", ",")));
                                                    }
                                                    else if (poleWlasne.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.LiczbaCalkowita) //INT
                                                    {
                                                        poleWlasneAccessor.UstawWartoscTypuLiczbaCalkowita(tab[0], Convert.ToInt32(tab[1]));
                                                    }
                                                    else if (poleWlasne.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.Data) //DATE
                                                    {
                                                        // Date text is parsed with the current culture's
                                                        // date formats.
                                                        poleWlasneAccessor.UstawWartoscTypuData(tab[0], Convert.ToDateTime(tab[1]));
                                                    }
                                                    else if (poleWlasne.Typ == TypSkalarnyZaawansowanegoPolaWlasnego.TakNie) //BIT
                                                    {
                                                        // TakNie fields use the same true set as the other
                                                        // flags: 1, true, tak or t. Anything else is stored
                                                        // as false.
                                                        poleWlasneAccessor.UstawWartoscTypuLogicznego(tab[0], ZamienStringNaBool(tab[1]));
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }

                    // zapisz
                    if (podmiot.Zapisz() == false)
                    {
                        // After a failed save, the errors are printed and the text from
                        // Rozszerzenia.getBledy() is appended to the report. bWynik stays false
                        // and neither counter changes.
                        podmiot.WypiszBledy();
                        sWynik = sWynik + "Błąd zapisu kartoteki klienta:\n\n" + Rozszerzenia.getBledy();
                    }
                    else
                    {
                        bWynik = true;
                        iIleWczytano++;
                        sWynik = sWynik + "OK";
                    }
                }
                else
                {
                    // pominięcie.
                    iIlePominieto++;
                    sWynik = string.Format("{0} {1} {2}", "Pominięto - linia: ", sSymbol, linia);
                }
            }
            catch (Exception ex)
            {
                // Any exception counts the row as skipped and appends the message and stack trace
                // to sWynik. A new Exception carrying only the message is then thrown, so the
                // caller sees the inner stack trace only through the report text.
                iIlePominieto++;
                var sBlad = string.Format("{0} {1}", ex.Message, ex.StackTrace);
                sWynik = sWynik + sBlad;
                throw new Exception(ex.Message);
            }
            finally
            {
                // Every row advances linia: saved, skipped or failed.
                linia++;
                // Disposal here covers created, found and failed records alike. The record from
                // the symbol existence check was already disposed by its using block.
                if (podmiot != null) podmiot.Dispose();
            }
            return bWynik;
        }

        /// <summary>
        /// Creates and saves a group with the given name, storing TypPodmiotu as an int (0 for the
        /// enum default). A failed save only prints the errors, and the unsaved Dane is still
        /// returned and attached by the caller.
        /// </summary>
        static Grupa DodajGrupe(string nazwa, Uchwyt sfera, TypPodmiotu typ = default(TypPodmiotu))
        {
            var grupa = sfera.PodajObiektTypu<IGrupy>().Utworz();
            grupa.Dane.Nazwa = nazwa;
            grupa.Dane.TypPodmiotu = Convert.ToInt32(typ);
            if (grupa.Zapisz() == false)
            {
                grupa.WypiszBledy();
            }
            return grupa.Dane;
        }
        static Waluta ZnajdzWalute(string symbol)
        {
            Waluta ret = null;
            try
            {
                // An empty or null symbol is replaced by "PLN". Any exception in the lookup,
                // including the Dane access after an unresolved symbol, returns null.
                if (string.IsNullOrEmpty(symbol)) { symbol = "PLN"; }

                var wal = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IWaluty>();
                var znaleziona = wal.Znajdz(symbol);
                ret = znaleziona.Dane;
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Lower-cases and removes spaces, then returns true only for "1", "true", "tak" or "t".
        /// Example: " T ak" becomes "tak", which is true. Null throws in ToLower and ends as false,
        /// as does any other text.
        /// </summary>
        static bool ZamienStringNaBool(string wartosc)
        {
            var ret = false;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!string.IsNullOrEmpty(wartosc))
                {
                    ret = (wartosc == "1" || wartosc.ToLower() == "true" || wartosc.ToLower() == "tak" || wartosc.ToLower() == "t") ? true : false;
                }
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Removes spaces, then uses Convert.ToByte. Example: "2 5 5" gives 255. "256" overflows
        /// and returns 0, as do empty, null or non-numeric text.
        /// </summary>
        static Byte ZamienStringNaByte(string wartosc)
        {
            Byte ret = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!string.IsNullOrEmpty(wartosc))
                {
                    ret = Convert.ToByte(wartosc);
                }
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// Same pattern for Int32. Example: "1 000" gives 1000. Out-of-range, empty, null or
        /// non-numeric text returns 0.
        /// </summary>
        static int ZamienStringNaInt(string wartosc)
        {
            var ret = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!string.IsNullOrEmpty(wartosc))
                {
                    ret = Convert.ToInt32(wartosc);
                }
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Spaces are removed and dots become commas before Convert.ToDecimal with the current
        /// culture. Example: "1 234.5" becomes "1234,5". Any failure returns 0.
        /// </summary>
        private static decimal ZamienStringNaDecimal(string wartosc)
        {
            decimal ret = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "").Replace(".", ",");
                if (!string.IsNullOrEmpty(wartosc))
                {
                    ret = Convert.ToDecimal(wartosc);
                }
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Creates and saves a feature with the given name, storing TypPodmiotu as an int (0 for
        /// the enum default). As in DodajGrupe, a failed save prints the errors and the unsaved
        /// Dane is still returned.
        /// </summary>
        static Cecha DodajCeche(string nazwa, GrupaCech grupa_cech = null, TypPodmiotu typ_podmiotu = default(TypPodmiotu))
        {
            var cecha = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<ICechy>().Utworz();
            cecha.Dane.Nazwa = nazwa;
            cecha.Dane.TypPodmiotu = Convert.ToInt32(typ_podmiotu);
            if (cecha.Zapisz() == false)
            {
                cecha.WypiszBledy();
            }
            return cecha.Dane;
        }
        /// <summary>
        /// Zwraca listę flag procedur GTU zawartych w podanej wartości
        /// </summary>
        /// <param name="wartosc">wartość będąca sumą flag procedur</param>
        private static List<int> ListaDodanychGTU(int wartosc)
        {
            var listaFlag = new List<int>();
            try
            {
                // Greedy decomposition from 32768 down to 1: at each power of two that fits in the
                // remainder, the power is listed and subtracted. For 0 to 65535 this yields the
                // set bits, highest first. Example: 37 gives 32 (rest 5), skips 16 and 8, takes 4
                // (rest 1), skips 2, takes 1, so the result is [32, 4, 1]. Zero or negative input
                // returns an empty list.
                var currentVal = 32768;
                while (0 < currentVal)
                {
                    if (currentVal == 32768 && wartosc >= 32768)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 16384 && wartosc >= 16384)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 8192 && wartosc >= 8192)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 4096 && wartosc >= 4096)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 2048 && wartosc >= 2048)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 1024 && wartosc >= 1024)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 512 && wartosc >= 512)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 256 && wartosc >= 256)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 128 && wartosc >= 128)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 64 && wartosc >= 64)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 32 && wartosc >= 32)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 16 && wartosc >= 16)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 8 && wartosc >= 8)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 4 && wartosc >= 4)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 2 && wartosc >= 2)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    else if (currentVal == 1 && wartosc >= 1)
                    {
                        listaFlag.Add(currentVal);
                        wartosc = wartosc - currentVal;
                    }
                    // Integer halving of 1 gives 0, which ends the loop after sixteen passes.
                    currentVal = currentVal / 2;
                }
            }
            catch { }
            return listaFlag;
        }
        /// <summary>
        /// Konwertuje string na wartośc int dla GTU
        /// </summary>
        /// <param name="wartosc">Wartość string</param>
        /// <returns></returns>
        private static int ZamienStringNaGTU(this string wartosc)
        {
            var ret = 0;
            try
            {
                // Spaces are removed, then the text is compared case-sensitively with a procedure
                // code, its two-digit number or, for 1 to 9, the bare digit. Number n maps to the
                // flag 2^(n-1): "05" or "TT_D" gives 16, and "16" or "IED" gives 32768. Unknown
                // text, lower-case codes and null (Replace throws) return 0.
                wartosc = wartosc.Replace(" ", "");
                if (!string.IsNullOrEmpty(wartosc))
                {
                    // The ifs are independent, but each accepted text appears in only one of them,
                    // so at most one assignment happens and their order does not change the
                    // result.
                    if (wartosc == "SW" || wartosc == "01" || wartosc == "1") { ret = 1; }
                    if (wartosc == "EE" || wartosc == "02" || wartosc == "2") { ret = 2; }
                    if (wartosc == "TP" || wartosc == "03" || wartosc == "3") { ret = 4; }
                    if (wartosc == "TT_WNT" || wartosc == "04" || wartosc == "4") { ret = 8; }
                    if (wartosc == "TT_D" || wartosc == "05" || wartosc == "5") { ret = 16; }
                    if (wartosc == "MR_T" || wartosc == "06" || wartosc == "6") { ret = 32; }
                    if (wartosc == "MR_UZ" || wartosc == "07" || wartosc == "7") { ret = 64; }
                    if (wartosc == "I_42" || wartosc == "08" || wartosc == "8") { ret = 128; }
                    if (wartosc == "I_63" || wartosc == "09" || wartosc == "9") { ret = 256; }
                    if (wartosc == "B_SPV" || wartosc == "10") { ret = 512; }
                    if (wartosc == "B_SPV_DOSTAWA" || wartosc == "11") { ret = 1024; }
                    if (wartosc == "B_MPV_PROWIZJA" || wartosc == "12") { ret = 2048; }
                    if (wartosc == "MPP" || wartosc == "13") { ret = 4096; }
                    if (wartosc == "IMP" || wartosc == "14") { ret = 8192; }
                    if (wartosc == "WSTO_EE" || wartosc == "15") { ret = 16384; }
                    if (wartosc == "IED" || wartosc == "16") { ret = 32768; }
                }
            }
            catch { }
            return ret;
        }
        #endregion
        #endregion "Kartoteki"
    }
}
