/*
 * Imports one receivable or payable per call into InsERT nexo. ZapiszKartoteke reads fixed column
 * names from a DataRow and checks that the counterparty exists under the search modes enabled in
 * the mapping view's parameters. It then creates a new settlement through the Sfera handle, fills
 * it and saves it. Cell text becomes nexo values through the private ZamienStringNa* helpers and
 * ZnajdzWalute, which catch their own exceptions and fall back to a default. The static counters
 * linia, iIleWczytano and iIlePominieto are shared by all calls and nothing in this class resets
 * them, so importing a sheet row by row gives running totals and a running row number.
 */
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Rozrachunki;
using InsERT.Moria.Sfera;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace i_ImpExl2nexo.Models.ModelsRozrachunki
{
    public static class OperacjeNexoRozrachunki
    {
        /// <summary>
        /// Returns true only when the settlement was saved. Each outcome advances linia by one and
        /// adds one to iIleWczytano (saved) or to iIlePominieto (counterparty not found, save
        /// refused, or exception). sWynik carries a one-line report for the row.
        /// </summary>
        public static bool ZapiszKartoteke(DataRow dr, bool bAktualizowac, List<string> KolumnyDocelowe, out string sWynik)
        {
            bool bWynikSprawdzenia = false;
            Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;
            // The search switches are read from the view's static parameters on every call, so a
            // change there applies from the next row on.
            ParametryClassRozrachunki iPm = Views.ViewsRozrachunki.PropertyMappingRozrachunki.Parametry;
            sWynik = "";
            try
            {
                InsERT.Moria.Klienci.IPodmioty iPodmiot = uchwyt.PodajObiektTypu<InsERT.Moria.Klienci.IPodmioty>();
                InsERT.Moria.Waluty.IWaluty iWaluty = uchwyt.PodajObiektTypu<InsERT.Moria.Waluty.IWaluty>();


                string Waluta = "";

                #region KolumnyDoArtykułu

                string sRodzaj = "";
                string sDokument = "";
                string sDataDokumentu = "";
                string sTerminPl = "";
                string sOdsetki = "";
                string sDataPowstania = "";


                string sPodmiot = "";
                string sKwota = "";
                string sKwotaVAT = "";
                string sTytulem = "";
                string sMPP = "";
                string sDomyslnySposobRozliczania = "";
                string sWrazliwy = "";
                string sSciagalnosc = "";

                // Each column is read in its own try, so a column missing from the table leaves
                // its field as an empty string instead of aborting the row. A DBNull cell also
                // yields an empty string through Convert.ToString.
                try
                {
                    // Upper-cased here and lower-cased again when the type is chosen, so that
                    // comparison ignores case.
                    sRodzaj = Convert.ToString(dr["Rodzaj"]).ToUpper();
                }
                catch { }
                try
                {
                    sDokument = Convert.ToString(dr["Dokument"]);
                }
                catch { }
                try
                {
                    sDataDokumentu = Convert.ToString(dr["DataDokumentu"]);
                }
                catch { }
                try
                {
                    sTerminPl = Convert.ToString(dr["TerminPl"]);
                }
                catch { }
                try
                {
                    sOdsetki = Convert.ToString(dr["Odsetki"]);
                }
                catch { }
                try
                {
                    sDataPowstania = Convert.ToString(dr["DataPowstania"]);
                }
                catch { }

                try
                {
                    Waluta = Convert.ToString(dr["Waluta"]);
                }
                catch { }
                try
                {
                    sKwota = Convert.ToString(dr["Kwota"]);
                }
                catch { }
                try
                {
                    sKwotaVAT = Convert.ToString(dr["KwotaVAT"]);
                }
                catch { }
                try
                {
                    sTytulem = Convert.ToString(dr["Tytulem"]);
                }
                catch { }
                try
                {
                    sMPP = Convert.ToString(dr["MPP"]);
                }
                catch { }
                try
                {
                    sDomyslnySposobRozliczania = Convert.ToString(dr["DomyslnySposobRozliczania"]);
                }
                catch { }
                try
                {
                    sWrazliwy = Convert.ToString(dr["Wrazliwy"]);
                }
                catch { }

                #endregion

                #region WyszukanieKontrahenta

                try
                {
                    sPodmiot = Convert.ToString(dr["Podmiot"]);
                }
                catch { }
                try { sSciagalnosc = Convert.ToString(dr["Sciagalnosc"]); } catch { }

                // The three checks are independent and any one that succeeds marks the
                // counterparty as found; if no mode is enabled, every row is skipped. The symbol
                // lookup has no try of its own, so an exception there reaches the outer catch,
                // while errors in the name or NIP lookup are swallowed.
                bool bIstnieje = false;

                //szukaj po symbolu
                if (iPm.WyszukajPoSymbolu == true)
                {
                    // The found object is only tested for null and disposed; the counterparty
                    // actually assigned is looked up again further down.
                    using (InsERT.Moria.Klienci.IPodmiot obiektPodmiot = iPodmiot.Znajdz(sPodmiot))
                    {
                        if (obiektPodmiot != null)
                            bIstnieje = true;
                    }
                }
                //szukanie po nazwie 
                if (iPm.WyszukujPoNazwie == true)
                {
                    try
                    {
                        // Matching is an exact, case-sensitive comparison against every
                        // counterparty's short name. A miss keeps what an earlier lookup found.
                        if (iPodmiot.Dane.Wszystkie().Count(z => z.NazwaSkrocona == sPodmiot) > 0)
                            bIstnieje = true;
                    }
                    catch { }
                }
                //szukanie po nip
                if (iPm.WyszukujPoNIP == true)
                {
                    try
                    {
                        // The NIP check goes through the helper rather than IPodmioty and uses the
                        // cell text as the NIP.
                        if (NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(sPodmiot, NexoRozpoznajKontrahentaPo.NIP) != null)
                            bIstnieje = true;
                    }
                    catch { }
                }

                #endregion
                if (bIstnieje == false)
                {
                    iIlePominieto++;
                    // Example: for row 3 with cell ABC this gives "bład : wiersz  3 ABC ", with
                    // two spaces after wiersz.
                    sWynik = string.Format("{0} {1} {2} {3} ", "bład :", "wiersz ", linia, sPodmiot);
                    linia++;
                }
                else
                {
                    // The new settlement is disposed at the end of the block whether or not saving
                    // succeeds.
                    using (IRozrachunek pm = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IRozrachunki>().Utworz())
                    {
                        // This prefix survives only if no date conversion below fails, because
                        // ZamienStringNaDateTime overwrites sWynik with its own message.
                        sWynik = string.Format("{0} {1} {2} {3} - ", "Dodawanie: ", "wiersz ", linia, sPodmiot);

                        #region AKTUALIZACJA KARTOTEKI

                        // The counterparty is taken from the first enabled mode that finds it, in
                        // the order symbol, name, NIP.
                        if (iPm.WyszukajPoSymbolu == true)
                        {
                            pm.Dane.Podmiot = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(sPodmiot, NexoRozpoznajKontrahentaPo.Symbol);
                        }
                        if (pm.Dane.Podmiot == null && iPm.WyszukujPoNazwie == true)
                        {
                            pm.Dane.Podmiot = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(sPodmiot, NexoRozpoznajKontrahentaPo.Nazwa);
                        }
                        if (pm.Dane.Podmiot == null && iPm.WyszukujPoNIP == true)
                        {
                            pm.Dane.Podmiot = NexoHelperClass.Core.NexoHelperClass.Kontrahent_Szukaj(sPodmiot, NexoRozpoznajKontrahentaPo.NIP);
                        }




                        // Type 2 is chosen only for the text zobowiazanie, with or without
                        // diacritics; anything else, including an empty cell, gives type 1.
                        // Example: "Zobowiązanie" becomes "ZOBOWIĄZANIE", then "zobowiązanie", and
                        // yields 2.
                        pm.Dane.Typ = sRodzaj.ToLower() == "zobowiazanie" || sRodzaj.ToLower() == "zobowiązanie" || sRodzaj.ToLower() == "zobowiązanie" ? (byte)2 : (byte)1;

                        pm.Dane.DokumentZrodlowy = sDokument;
                        // An empty or unparsable date gives DateTime.MinValue and rewrites sWynik,
                        // but saving still goes ahead.
                        pm.Dane.DataDokumentuZrodlowego = ZamienStringNaDateTime(sDataDokumentu, ref sWynik, sPodmiot);
                        pm.Dane.DataPowstania = ZamienStringNaDateTime(sDataPowstania, ref sWynik, sPodmiot);
                        pm.Dane.Tytul = sTytulem;
                        // True only for 1, true, tak or t, ignoring case and spaces.
                        pm.Dane.WymagaRozliczeniaPodzielonaPlatnoscia = ZamienStringNaBool(sMPP);

                        #region Sposob Rozliczania

                        // Both the instrumental and the nominative Polish forms are accepted and
                        // map to the same code (1, 2 or 4). Any other text, including empty,
                        // leaves the value the new settlement was created with.
                        switch (sDomyslnySposobRozliczania.ToLower())
                        {
                            case "dowolne":
                                pm.Dane.DomyslnySposobRozliczania = 0;
                                break;
                            case "operacją kasową":
                                pm.Dane.DomyslnySposobRozliczania = 1;
                                break;
                            case "operacją bankową":
                                pm.Dane.DomyslnySposobRozliczania = 2;
                                break;
                            case "spłatą":
                                pm.Dane.DomyslnySposobRozliczania = 4;
                                break;
                            case "operacja kasowa":
                                pm.Dane.DomyslnySposobRozliczania = 1;
                                break;
                            case "operacja bankowa":
                                pm.Dane.DomyslnySposobRozliczania = 2;
                                break;
                            case "spłata":
                                pm.Dane.DomyslnySposobRozliczania = 4;
                                break;
                        }
                        #endregion


                        String _FunkcjaWyliczaniaOdsetek = "";
                        // The first schedule position receives the due date, VAT amount and
                        // interest function. First throws if the new settlement has no position,
                        // and the outer catch then counts the row as skipped.
                        PozycjaHarmonogramuRozrachunku p = pm.Dane.Pozycje.First();
                        p.TerminPlatnosci = ZamienStringNaDateTime(sTerminPl, ref sWynik, sPodmiot);
                        p.KwotaVAT = ZamienStringNaDecimal(sKwotaVAT);


                        // Only the two listed texts select a fixed interest-function identifier.
                        // For any other text the string stays empty, new Guid throws, and the
                        // catch keeps the position's existing function.
                        switch (sOdsetki.ToLower())
                        {

                            case "nie naliczaj":
                                _FunkcjaWyliczaniaOdsetek = "886B7FA6-5987-4AC5-94FA-D4B4FFCD1098";
                                break;
                            case "ustawowe":
                                _FunkcjaWyliczaniaOdsetek = "A411A8C5-BFA2-407D-880B-B09E396D7A09";
                                break;

                        }
                        try
                        {
                            p.FunkcjaWyliczaniaOdsetek = new Guid(_FunkcjaWyliczaniaOdsetek);
                        }
                        catch { }







                        // An empty currency cell falls back to PLN inside ZnajdzWalute; a failed
                        // lookup sets the currency to null.
                        pm.Dane.Waluta = ZnajdzWalute(Waluta);

                        // Kwota goes on the settlement header, unlike KwotaVAT, which goes on the
                        // schedule position; both become 0 when they cannot be parsed.
                        pm.Dane.Kwota = ZamienStringNaDecimal(sKwota);
                        // Collectability and the sensitive flag use the same yes/no parsing as
                        // MPP.
                        pm.Dane.Sciagalny = ZamienStringNaBool(sSciagalnosc);
                        pm.Dane.Wrazliwy = ZamienStringNaBool(sWrazliwy);
                        // If the save is refused, WypiszBledy is called and the text from
                        // Rozszerzenia.getBledy is appended after two line breaks.
                        if (pm.Zapisz() == false)
                        {
                            pm.WypiszBledy();
                            sWynik = sWynik + "Błąd zapisu rozrachunku:" + "\n" + "\n" + Rozszerzenia.getBledy();
                            linia++;
                            iIlePominieto++;
                        }
                        else
                        {
                            bWynikSprawdzenia = true;
                            iIleWczytano++;
                            sWynik = sWynik + "OK";
                            linia++;
                        }
                        #endregion
                    }
                }




            }
            catch (Exception ex)
            {
                // Any exception not caught locally, such as one from the symbol lookup or from an
                // empty position list, counts the row as skipped and appends the exception
                // message.
                iIlePominieto++;
                sWynik = sWynik + "Błąd: " + ex.Message;
                linia++;
            }
            return bWynikSprawdzenia;
        }

        /// <summary>
        /// Row number used in messages; it starts at 1 and advances once per ZapiszKartoteke call.
        /// </summary>
        public static int linia = 1;
        /// <summary>
        /// Running count of saved settlements.
        /// </summary>
        public static int iIleWczytano = 0;
        /// <summary>
        /// Running count of rows not imported, for whatever reason.
        /// </summary>
        public static int iIlePominieto = 0;

        /// <summary>
        /// A null or empty symbol defaults to PLN. Any exception in the lookup, including
        /// dereferencing .Dane on a null result, makes the method return null.
        /// </summary>
        static InsERT.Moria.ModelDanych.Waluta ZnajdzWalute(string symbol)
        {
            InsERT.Moria.ModelDanych.Waluta waluta = null;
            try
            {
                if (String.IsNullOrEmpty(symbol))
                    symbol = "PLN";

                waluta = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<InsERT.Moria.Waluty.IWaluty>().Znajdz(symbol).Dane;


            }
            catch
            {

            }
            return waluta;
        }
        /// <summary>
        /// Null input throws inside the try and returns false.
        /// </summary>
        static bool ZamienStringNaBool(string wartosc)
        {
            bool wynik = false;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                    wynik = wartosc == "1" || wartosc.ToLower() == "true" || wartosc.ToLower() == "tak" || wartosc.ToLower() == "t" ? true : false;
            }
            catch { }
            return wynik;
        }

        /// <summary>
        /// Spaces are removed before Convert.ToByte; non-numeric text, values outside 0–255, or
        /// null give 0.
        /// </summary>
        static byte ZamienStringNaByte(string wartosc)
        {
            byte wynik = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                    wynik = Convert.ToByte(wartosc);
            }
            catch { }
            return wynik;
        }
        /// <summary>
        /// Same rules as the byte variant, with the Int32 range; any failure gives 0.
        /// </summary>
        static int ZamienStringNaInt(string wartosc)
        {
            int wynik = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                    wynik = Convert.ToInt32(wartosc);
            }
            catch { }
            return wynik;
        }

        /// <summary>
        /// Every dot becomes a comma before Convert.ToDecimal, which parses with the current
        /// culture. So "1 234.50" becomes "1234,50" and gives 1234.50 only where the comma is the
        /// decimal separator; any failure or null gives 0.
        /// </summary>
        static decimal ZamienStringNaDecimal(string wartosc)
        {
            decimal wynik = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "").Replace(".",",");
                if (!String.IsNullOrEmpty(wartosc))
                    wynik = Convert.ToDecimal(wartosc);

            }
            catch { }
            return wynik;
        }

       


        /// <summary>
        /// Maps a GTU number 1–13, with an optional leading zero below 10, to the single bit flag
        /// 2^(n-1): "03" gives 4 and "13" gives 4096; anything else gives 0. Declared with this, so
        /// inside this class it can be called as an extension on a string.
        /// </summary>
        static int ZamienStringNaGTU(this string wartosc)
        {
            int wynik = 0;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                {

                    if (wartosc == "1" || wartosc == "01")
                        wynik = 1;

                    else if (wartosc == "2" || wartosc == "02")
                        wynik = 2;
                    else if (wartosc == "3" || wartosc == "03")
                        wynik = 4;
                    else if (wartosc == "4" || wartosc == "04")
                        wynik = 8;
                    else if (wartosc == "5" || wartosc == "05")
                        wynik = 16;
                    else if (wartosc == "6" || wartosc == "06")
                        wynik = 32;
                    else if (wartosc == "7" || wartosc == "07")
                        wynik = 64;
                    else if (wartosc == "8" || wartosc == "08")
                        wynik = 128;
                    else if (wartosc == "9" || wartosc == "09")
                        wynik = 256;
                    else if (wartosc == "10")
                        wynik = 512;
                    else if (wartosc == "11")
                        wynik = 1024;
                    else if (wartosc == "12")
                        wynik = 2048;
                    else if (wartosc == "13")
                        wynik = 4096;
                }
            }
            catch { }
            return wynik;
        }

        /// <summary>
        /// Splits a flag sum into powers of two, largest first, by subtracting each power from 4096
        /// down to 1 that still fits. Example: 4098 gives [4096, 2]. Zero or negative input gives
        /// an empty list, and the list matches the set bits only for inputs up to 8191.
        /// </summary>
        static List<int> ListaDodanychGTU(int wartosc)
        {
            List<int> LG = new List<int>();
            try
            {

                int _wartosc = 4096;
                for (; _wartosc > 0; _wartosc /= 2)
                {
                    if (wartosc >= _wartosc)
                    {
                        LG.Add(_wartosc);
                        wartosc = wartosc - _wartosc;
                    }
                }
            }
            catch { }
            return LG;
        }

        /// <summary>
        /// Parses with Convert.ToDateTime under the current culture. On failure it returns
        /// DateTime.MinValue and replaces sWynik with a date-format message carrying linia and
        /// sPodmiot.
        /// </summary>
        static DateTime ZamienStringNaDateTime(string data, ref String sWynik, String sPodmiot)
        {
            DateTime wynik = new DateTime();
            try
            {
                wynik = Convert.ToDateTime(data);
                return wynik;
            }
            catch
            {
                sWynik = string.Format("{0} {1} {2} {3} ", "błędny format daty: ", "wiersz ", linia, sPodmiot);
            }
            return wynik;
        }
        /// <summary>
        /// Accepts Polish names, abbreviations or digits for the unit kind and returns 0–4 (mass,
        /// volume, area, length, time); unmatched text or null returns 5.
        /// </summary>
        static int ZamienStringNaTypJM(string wartosc)
        {
            int wynik = 5;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (wartosc == "masa" || wartosc == "m" || wartosc == "0") wynik = 0;
                else if (wartosc == "objetosc" || wartosc == "objętość" || wartosc == "obj" || wartosc == "o" || wartosc == "1") wynik = 1;
                else if (wartosc == "powierzchnia" || wartosc == "pow" || wartosc == "p" || wartosc == "2") wynik = 2;
                else if (wartosc == "dlugosc" || wartosc == "długość" || wartosc == "dl" || wartosc == "dł" || wartosc == "d" || wartosc == "3") wynik = 3;
                else if (wartosc == "czas" || wartosc == "c" || wartosc == "4") wynik = 4;
            }
            catch { }
            return wynik;
        }
    }
}
