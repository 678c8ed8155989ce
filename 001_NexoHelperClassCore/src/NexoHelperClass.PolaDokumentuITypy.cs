using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.DatabaseAccess;
using InsERT.Mox.ObiektyBiznesowe;
using System;
using System.Data;
using System.Linq;

//wymaga: 
//InsERT.Mox.Core
//InsERT.Moria.API
//InsERT.Moria.DaneDomyslne
//InsERT.Moria.ModelDanych
//InsERT.Moria.Narzedzia
//InsERT.Moria.Sfera


namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        private static Exception ExBrakSfery = new Exception("Nie można wykonać operacji, Sfera nie jest uruchomiona.");

        #region ------------------- Metody do API BASE -------------------

        /// <summary>
        /// Zwraca wartość dodatkowego pola dokumentu
        /// </summary>
        /// <param name="sfera">Obiekt Uchwytu Sfera</param>
        /// <param name="id_dok">ID dokumentu</param>
        /// <param name="sTyp">nazwa dokumentu limit 3 znaki. Lista dostępna w metodzie GetListDokumentTyp()</param>
        /// <param name="sPW">Nazwa pola dodatkowego, np. Prod_Amzn_PO lub Wartosc/Pole.</param>
        /// <param name="bCicho">Nie przerywa działania jeśli wystąpi błąd tylko przekazuje pusta wartość lub false.</param>
        /// <returns></returns>
        public static string Dokument_PobierzPW(Uchwyt sfera, int id_dok, string sTyp, string sPW, bool bCicho = true)
        {
            string _wart = "";
            // With bCicho false, any failure is rethrown as a plain Exception that carries only
            // the original message, so its type and stack trace are lost. With bCicho true, the
            // caller gets "".
            try
            {
                // A null handle returns "" without an exception, even when bCicho is false.
                if (sfera != null)
                {
                    //Bierzemy dostęp do funkcji Logistycznych.
                    var _SprzedazLogistyka = sfera.PodajObiektTypu<IDokumentySprzedazy>();
                    var _sDok = _SprzedazLogistyka.Dane.Wszystkie().Where(dok => dok.Id == id_dok && dok.Symbol == sTyp).FirstOrDefault();
                    //Pobieramy zaawansowane pola dodatkowe danego dokumentu...
                    // The document must be of the kind sTyp (e.g. FS, PA); an id of another kind
                    // is not found and gives "".
                    if (_sDok != null)
                    {
                        var _sPW = _sDok.PobierzEncjeZaawansowanychPolWlasnych();
                        // Convert.ToString turns a null field value into "", so an unset field
                        // reads the same as a missing document or a missing handle.
                        _wart = Convert.ToString(_sPW.PobierzWartoscPola(sPW));
                    }
                }
            }
            catch (Exception _et) { if (!bCicho) throw new Exception(_et.Message); }
            return _wart;
        }

        /// <summary>
        /// To samo co metoda Dokument_PobierzPW, ale korzysta ze wspólnego Uchwytu Sfera.
        /// </summary>
        public static string Dokument_PobierzPW(int id_dok, string sTyp, string sPW, bool bCicho = true)
        {
            string _wart = "";
            try
            {
                // Same rule with the shared handle: if Sfera is null, the result is "" and nothing
                // is thrown.
                if (Sfera != null)
                {
                    //Bierzemy dostęp do funkcji Logistycznych.
                    var _SprzedazLogistyka = Sfera.PodajObiektTypu<IDokumentySprzedazy>();
                    var _sDok = _SprzedazLogistyka.Dane.Wszystkie().Where(dok => dok.Id == id_dok && dok.Symbol == sTyp).FirstOrDefault();
                    //Pobieramy zaawansowane pola dodatkowe danego dokumentu...
                    if (_sDok != null)
                    {
                        var _sPW = _sDok.PobierzEncjeZaawansowanychPolWlasnych();
                        _wart = Convert.ToString(_sPW.PobierzWartoscPola(sPW));
                    }
                }
            }
            catch (Exception _et) { if (!bCicho) throw new Exception(_et.Message); }
            return _wart;
        }

        /// <summary>
        /// Metoda do ustawiania wartości dodatkowych pól dokumentu.
        /// </summary>
        /// <param name="sfera">Obiekt Uchwytu Sfera</param>
        /// <param name="id_dok">ID dokumentu</param>
        /// <param name="sTyp">nazwa dokumentu limit 3 znaki. Lista dostępna w metodzie GetListDokumentTyp()</param>
        /// <param name="sPW">Nazwa pola dodatkowego, np. Prod_Amzn_PO lub Wartosc/Pole.</param>
        /// <param name="sPoleWartosc">Wartość ustawiana w polu dodatkowym</param>
        /// <param name="bCicho">Nie przerywa działania jeśli wystąpi błąd tylko zwraca false.</param>
        public static bool Dokument_UstawPW(Uchwyt sfera, int id_dok, string sTyp, string sPW, string sPoleWartosc, bool bCicho = true)
        {
            // Spaces and hyphens are stripped from the field name before writing, so "Prod-Amzn
            // PO" becomes "ProdAmznPO". The read methods pass the name unchanged. A null sPW
            // throws here, before the try, so bCicho does not suppress it.
            string _sNazwa_PW = sPW.Replace(" ", "").Replace("-", "");
            bool _bRes = false;
            try
            {
                // A null handle returns false without an exception, even when bCicho is false.
                if (sfera != null)
                {
                    //Bierzemy dostęp do funkcji Logistycznych.
                    var _SprzedazLogistyka = sfera.PodajObiektTypu<IDokumentySprzedazy>();
                    // The record is found by id and kind (sTyp) through a query, then opened with
                    // Znajdz as an editable object so it can be saved.
                    var _oDok = _SprzedazLogistyka.Znajdz(_SprzedazLogistyka.Dane.Wszystkie().Where(dok => dok.Id == id_dok && dok.Symbol == sTyp).FirstOrDefault());
                    // When no object is opened, nothing is written and the result stays false.
                    if (_oDok != null)
                    {
                        //Ustawiamy wartość tego dodatkowego pola dokumentu...
                        var _sPW = _oDok.Dane.PobierzEncjeZaawansowanychPolWlasnych();
                        _sPW.UstawWartoscPola(_sNazwa_PW, sPoleWartosc);
                        // The result is whatever Zapisz reports, so false can also mean the save
                        // was refused.
                        _bRes = _oDok.Zapisz();
                    }
                }
            }
            catch (Exception _et) { if (!bCicho) throw new Exception(_et.Message); }
            return _bRes;
        }

        /// <summary>
        /// To samo co metoda Dokument_UstawPW, ale korzysta ze wspólnego Uchwytu Sfera.
        /// </summary>
        public static bool Dokument_UstawPW(int id_dok, string sTyp, string sPW, string sPoleWartosc, bool bCicho = true)
        {
            string _sNazwa_PW = sPW.Replace(" ", "").Replace("-", "");
            bool _bRes = false;
            try
            {
                // With the shared handle, a null Sfera likewise returns false and nothing is
                // thrown.
                if (Sfera != null)
                {
                    //Bierzemy dostęp do funkcji Logistycznych.
                    var _SprzedazLogistyka = Sfera.PodajObiektTypu<IDokumentySprzedazy>();
                    var _oDok = _SprzedazLogistyka.Znajdz(_SprzedazLogistyka.Dane.Wszystkie().Where(dok => dok.Id == id_dok && dok.Symbol == sTyp).FirstOrDefault());
                    if (_oDok != null)
                    {
                        //Ustawiamy wartość tego dodatkowego pola dokumentu...
                        var _sPW = _oDok.Dane.PobierzEncjeZaawansowanychPolWlasnych();
                        _sPW.UstawWartoscPola(_sNazwa_PW, sPoleWartosc);
                        // Both overloads must keep the same order: set the field, then save. The
                        // return value is the save result.
                        _bRes = _oDok.Zapisz();
                    }
                }
            }
            catch (Exception _et) { if (!bCicho) throw new Exception(_et.Message); }
            return _bRes;
        }

        #endregion

        #region ------------------- Metody kontrolera -------------------

        private static Exception ExBrakTowaru = new Exception("Nie znaleziono towaru o takim ID.");
        private static Exception ExBrakMagazynu = new Exception("Brak asortymentu na wybranaym magazynie lub nie ma magazynu o takim symbolu w nexo.");

        #endregion
        #region ------------------- Zmienne Static -------------------

        private static IKonfiguracje KonfiguracjeDokumentow = null;
        private static IZamowienieOdKlienta Zamowienie = null;

        /// <summary>
        /// Only "1" or "true" give true, ignoring case and spaces, so " True " is true and "yes" is
        /// false. Null hits ToLower, is caught, and gives false.
        /// </summary>
        private static bool ZamienStringNaBool(string wartosc)
        {
            bool _UpPor = false;
            try
            {
                wartosc = wartosc.ToLower().Replace(" ", "");
                if (!String.IsNullOrEmpty(wartosc))
                    _UpPor = wartosc == "1" || wartosc == "true";
            }
            catch { }
            return _UpPor;
        }
        #endregion
    }

    /// <summary>
    /// Typ dokumentu w Nexo
    /// </summary>
    public enum TypDokumentuNexo
    {
        DokumentDZ, DokumentDS, DokumentWZ, DokumentPZ, DokumentPW, DokumentZD, DokumentZK, DokumentMMW, DokumentMMP, DokumentRW, DokumentKWZ, DokumentKRW, DokumentKPW, DokumentKPZ
    }

    /// <summary>
    /// Po czym rozpoznajemy towar
    /// </summary>
    public enum NexoRozpoznajTowarPo
    {
        Symbol, Nazwa, KodKreskowy, SymbolDostawcy
    }

    /// <summary>
    /// Po czym rozpoznajemy kontrahenta
    /// </summary>
    public enum NexoRozpoznajKontrahentaPo
    {
        NIP, Symbol, Nazwa, Ulica, NIPUE, NIP_I_Nazwa_Skrocona, NIP_I_Nazwa_Pelna, Pesel
    }

    /// <summary>
    /// Jaki typ dokumentu tworzyć
    /// </summary>
    public enum ZrealizujJako
    {
        FS, PA, PAi, FZ, PZ, PZv, WZ, WZv, RW, RR, PW, FR
    }
}
