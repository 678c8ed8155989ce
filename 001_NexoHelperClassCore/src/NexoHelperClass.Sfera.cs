/*
 * Keeps one shared Sfera session to an InsERT nexo database, opened for the Subiekt product, and
 * offers helpers that read and change assortment items through it. A start overload first closes
 * any earlier session and then connects with UI access turned off, using either explicit
 * connection data or data from DanePolaczenia.Odbierz. A login overload then signs in an operator,
 * loads the document configuration and sets bZalogowano. The item helpers read stock, names,
 * features and groups. They create missing units, VAT rates, features or groups as needed and
 * append problems to the static warning and error strings, which CzyscWarningiErrory resets. Every
 * helper reads the shared Sfera field, so a start call must come first.
 */
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        /// <summary>
        /// The warning strings collect newline-ended messages for lookups that failed but did not
        /// stop an item update. They stay null until CzyscWarningiErrory runs, and += on null still
        /// works because string concatenation treats null as empty.
        /// </summary>
        public static String warningi_DodawaniaProduktow { get; private set; }
        public static String warningi_DodawaniaKontrahentow { get; private set; }
        /// <summary>
        /// The error strings get a message when saving the item itself fails, which is also when
        /// the add helpers return -1.
        /// </summary>
        public static String errory_DodawaniaProduktow { get; private set; }
        public static String errory_DodawaniaKontrahentow { get; private set; }

        /// <summary>
        /// Each start overload resets this to 1 January 1900, even if the connection then fails.
        /// </summary>
        public static DateTime NajstarszaData { get; private set; }
        /// <summary>
        /// Set to true only after a login that succeeded and loaded the configuration. ZakonczSfere
        /// and the start overloads leave it unchanged.
        /// </summary>
        public static bool bZalogowano { get; private set; }

        //  OBLSUGA SFERY   
        public static void UruchomSfere(string sSerwer, string sBaza, bool bAutentykacja = true, string sSQLuser = "sa",string sSQLPassword="")
        {
            // When bAutentykacja is true, only server and database go to DanePolaczenia.Jawne.
            // Otherwise false plus the SQL login and password are passed as well.
            NajstarszaData = new DateTime(1900,1,1);
            DanePolaczenia DaneSfery;
            try
            {
                // Any earlier session is closed first, so a repeated start does not leave an older
                // handle open.
                ZakonczSfere();
                if (bAutentykacja)
                {
                    DaneSfery = DanePolaczenia.Jawne(sSerwer, sBaza);
                }
                else
                {
                    DaneSfery = DanePolaczenia.Jawne(sSerwer, sBaza, false, sSQLuser, sSQLPassword);
                }
                MenedzerPolaczen MenedzerPolaczen = new MenedzerPolaczen();
                MenedzerPolaczen.DostepDoUI=false;
                // The connected session goes into the shared Sfera field that every other method
                // here reads.
                Sfera = MenedzerPolaczen.Polacz(DaneSfery, InsERT.Mox.Product.ProductId.Subiekt);

            }
            catch (Exception ex)
            {
                // On failure, any handle is disposed and the field cleared, so CzySferaUruchomiona
                // reports false. The new Exception keeps only the message, not the original type
                // or stack trace.
                if (Sfera != null)
                    Sfera.Dispose();
                DaneSfery = null;
                Sfera = null;
                GC.Collect();
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Needs a started session, because the call goes through Sfera. The result of Odbierz is
        /// not used here.
        /// </summary>
        public static SqlConnection PodajPolaczenie()
        {
            DanePolaczenia.Odbierz();
            return  Sfera.PodajPolaczenie();
        }

        /// <summary>
        /// Same steps as the explicit overload, but the connection data come from
        /// DanePolaczenia.Odbierz. Rethrowing with throw ex keeps the exception type but restarts
        /// its stack trace.
        /// </summary>
        public static void UruchomSfere()
        {
            NajstarszaData = new DateTime(1900, 1, 1);
            DanePolaczenia DaneSfery;
            try
            {
                ZakonczSfere();
                DaneSfery = DanePolaczenia.Odbierz();
                MenedzerPolaczen MenedzerPolaczen = new MenedzerPolaczen();
                MenedzerPolaczen.DostepDoUI = false;
                Sfera = MenedzerPolaczen.Polacz(DaneSfery, InsERT.Mox.Product.ProductId.Subiekt);
            }
            catch (Exception ex)
            {
                if (Sfera != null)
                    Sfera.Dispose();
                DaneSfery = null;
                Sfera = null;
                GC.Collect();
                throw ex;
            }
        }

        /// <summary>
        /// A false result from ZalogujOperatora clears the flag before throwing, so the catch keeps
        /// the session and the caller can retry the password. An exception from the login call or
        /// from PrzygotujPoUruchomieniu leaves the flag true, so the session is disposed. With no
        /// session, ExBrakSfery is thrown instead.
        /// </summary>
        public static bool ZalogujOperatoraSfery(string sLogin, string sLoginPassword)
        {
            if (Sfera != null)
            {
                bool potwierdzenieLogowania = true;
                try
                {
                    if(!Sfera.ZalogujOperatora(sLogin, sLoginPassword))
                    {
                        potwierdzenieLogowania = false;
                        throw new Exception("Nieprawidłowe hasło użytkownika.");
                    }
                    // The configuration is loaded after a successful login and before the flag is
                    // set. If it throws, the catch drops the session and bZalogowano keeps its
                    // earlier value.
                    PrzygotujPoUruchomieniu();
                    bZalogowano = true;
                    return true;
                }
                catch (Exception ex)
                {
                    // A true flag here means the failure was not a rejected password.
                    if (potwierdzenieLogowania)
                    {
                        Sfera.Dispose();
                        Sfera = null;
                    }
                    throw ex;
                }
            }
            else throw ExBrakSfery;
        }                
        /// <summary>
        /// The first login attempt is retried once if it throws. An attempt that returns false
        /// becomes an ArgumentException and, as in the string overload, keeps the session so the
        /// caller can retry. Any other failure here disposes and clears the session.
        /// </summary>
        public static bool ZalogujOperatoraSfery(Guid sLogin, string sLoginPassword)
        {
            if (Sfera != null)
            {
                bool potwierdzenieLogowania = true;
                try
                {
                    try
                    {
                        potwierdzenieLogowania = Sfera.ZalogujOperatora(sLogin, sLoginPassword);
                    }
                    catch
                    {
                        potwierdzenieLogowania = Sfera.ZalogujOperatora(sLogin, sLoginPassword);
                    }
                    if (!potwierdzenieLogowania)
                    {
                        throw new ArgumentException("Nieprawidłowa login lub hasło użytkownika.");
                    }
                    PrzygotujPoUruchomieniu();
                    bZalogowano = true;
                    return true;
                }
                catch (Exception ex)
                {
                    if (potwierdzenieLogowania)
                    {
                        Sfera.Dispose();
                        Sfera = null;
                    }
                    throw ex;
                }
            }
            else throw ExBrakSfery;
        }                

        /// <summary>
        /// This closes the SQL connection, disposes the handle and drops it. Errors are swallowed so
        /// it can run before every start, even on a broken session.
        /// </summary>
        public static void ZakonczSfere()
        {
            if (Sfera != null)
            {
                try
                {
                    if (Sfera != null)
                    {
                        // If getting or closing the connection throws, Dispose and the reset are
                        // skipped, and Sfera keeps its old value.
                        Sfera.PodajPolaczenie().Close();
                        Sfera.Dispose();
                        Sfera = null;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reports only whether a handle is set, not whether an operator has logged in; bZalogowano
        /// holds that.
        /// </summary>
        public static bool CzySferaUruchomiona()
        {
            try
            {
                return Sfera != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Both login overloads call this after a successful login and before setting bZalogowano.
        /// </summary>
        private static void PrzygotujPoUruchomieniu()
        {
            KonfiguracjeDokumentow = Sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>();
        }
        /// <summary>
        /// Call this before a batch of adds so messages from earlier items do not carry over.
        /// </summary>
        public static void CzyscWarningiErrory()
        {
            warningi_DodawaniaKontrahentow = "";
            warningi_DodawaniaProduktow = ""; 
            errory_DodawaniaKontrahentow = "";
            errory_DodawaniaProduktow = ""; 
        }

        //  ASORTYMENTY
        public static decimal Towar_PobierzStan(Int32 idTw, string symbolMagazynu,out string nazwa)
        {
            InsERT.Moria.Asortymenty.IAsortymenty asortymenty = Sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
            decimal stan;
            try
            {
                InsERT.Moria.ModelDanych.Asortyment asortyment = asortymenty.Dane.Wszystkie().Where(a => a.Id == idTw).FirstOrDefault();
                if (asortyment == null)
                    throw ExBrakTowaru;
                if (asortyment.Rodzaj.CzyUsluga() == false)
                {
                    nazwa = asortyment.Nazwa;
                    if (asortyment.StanyMagazynowe.Count > 0)
                    {
                        StanMagazynowy stanMag = asortyment.StanyMagazynowe.Where(s => s.Magazyn.Symbol == symbolMagazynu).FirstOrDefault();
                        if (stanMag == null)
                            throw ExBrakMagazynu;
                        stan = stanMag.IloscDostepna;
                    }
                    else
                        stan = 0;
                }
                else
                {
                    nazwa = "";
                    stan = -1;
                }
            }
            catch (Exception e)
            {
                // Rethrowing with throw e restarts the stack trace.
                throw e;
            }
            return stan;
        }
        /// <summary>
        /// An empty unit symbol becomes "szt". A found unit is set as the base unit unless the
        /// item's base unit already has the same Id. An unknown symbol is created with name equal
        /// to symbol and precision 0. If that save fails, the default piece unit is used and the
        /// error buffer is cleared without recording a warning.
        /// </summary>
        private static void Towar_DodajZmienJM(InsERT.Moria.Asortymenty.IAsortyment towar, string jm)
        {
            if (jm == "")
                jm = "szt";
            InsERT.Moria.Asortymenty.IJednostkiMiar jednostkiMiar = Sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IJednostkiMiar>();
            InsERT.Moria.Asortymenty.IJednostkaMiary jedMiary = jednostkiMiar.Znajdz(jm);

            if (jedMiary != null)
            {
                JednostkaMiaryAsortymentu jmPodstawowa = towar.JednostkiMiary.PobierzPodstawowaJednostkaMiary();
                // dodaj podstawową jednostkę miary dla asortymentu
                if (jmPodstawowa == null)
                    towar.JednostkiMiary.DodajPodstawowaJednostkeMiary(jedMiary.Dane);
                else
                {
                    // This re-reads the same base unit already held in jmPodstawowa.
                    JednostkaMiary jedMPodstTw=towar.JednostkiMiary.PobierzPodstawowaJednostkaMiary().JednostkaMiary;
                    if (jedMiary.Dane.Id != jedMPodstTw.Id)
                    {
                        towar.JednostkiMiary.DodajPodstawowaJednostkeMiary(jedMiary.Dane);
                    }
                }
            }
            else
            {
                using (InsERT.Moria.Asortymenty.IJednostkaMiary jm2 = jednostkiMiar.Utworz())
                {
                    jm2.Dane.Symbol = jm;
                    jm2.Dane.Nazwa = jm;
                    jm2.Dane.Precyzja = 0;
                    if (jm2.Zapisz())
                    {
                        towar.JednostkiMiary.DodajPodstawowaJednostkeMiary(jm2.Dane);
                    }
                    else
                    {
                        towar.JednostkiMiary.DodajPodstawowaJednostkeMiary(jednostkiMiar.DaneDomyslne.Sztuka);
                        jm2.WypiszBledy();
                        Rozszerzenia.bledy = null;
                    }
                }
            }
        }
        /// <summary>
        /// A value below 1 is read as a fraction. For example, 0.23 becomes 23.00, its string
        /// becomes "23,00" after the dot is replaced, and ",00" is removed, so the symbol "23" is
        /// looked up. An input of 8 stays "8".
        /// </summary>
        private static void Towar_DodajZmienVAT(InsERT.Moria.Asortymenty.IAsortyment towar, decimal vat)
        {
            if (vat < 1)
                vat *= 100;
            string _vat = vat.ToString();
            _vat = _vat.Replace(".", ",");
            _vat = _vat.Replace(",00", "");
            InsERT.Moria.Slowniki.IStawkiVat stawkiVat = Sfera.PodajObiektTypu<InsERT.Moria.Slowniki.IStawkiVat>();
            InsERT.Moria.Slowniki.IStawkaVat stawkaVat = stawkiVat.Znajdz(_vat);
            // jeżeli znalazło, to wpisz do towaru
            if (stawkaVat != null)
            {
                // A found rate is set for both sale and purchase.
                towar.Dane.StawkaVatSprzedaz = stawkaVat.Dane;
                towar.Dane.StawkaVatKupno = stawkaVat.Dane;
            }
            else
            {
                try
                {
                    stawkaVat = stawkiVat.Utworz();
                    stawkaVat.Dane.Symbol = _vat;
                    stawkaVat.Dane.Nazwa = "Stawka VAT " + _vat + "%";
                    // The new rate's value is the percentage divided by 100, so symbol "23" stores
                    // 0.23. If this save succeeds, only the sale rate is assigned.
                    stawkaVat.Dane.Stawka = vat / 100;
                    if (stawkaVat.Zapisz())
                    {
                        towar.Dane.StawkaVatSprzedaz = stawkaVat.Dane;
                        stawkaVat.Dispose();
                    }
                    else
                    {
                        stawkaVat.WypiszBledy();
                        warningi_DodawaniaProduktow += "Błąd przy tworzeniu Stawka Vat Sprzedaży (" + _vat + ") - " + Rozszerzenia.getBledy() + "\n";
                        Rozszerzenia.bledy = null;

                    }
                }
                catch(Exception)
                {
                    // Any exception while creating the rate falls back to the default 23 percent
                    // sale rate and records a warning.
                    towar.Dane.StawkaVatSprzedaz = stawkiVat.DaneDomyslne.Stawka23;
                    warningi_DodawaniaProduktow += "Nie udało się odczytać poprawnie wartości stawki VAT "+_vat+", ustawiono domyślną.\n";
                }
            }
        }
        /// <summary>
        /// Returns an empty string when no item has that Id.
        /// </summary>
        public static string Towar_PobierzNazwe(int idAsortymentu)
        {
            InsERT.Moria.ModelDanych.Asortyment asortyment = Sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>().Dane.Wszystkie().Where(a => a.Id == idAsortymentu).FirstOrDefault();
            if (asortyment != null)
                return asortyment.Nazwa;
            return "";
        }

        //  CECHY
        public static List<int> Towary_PobierzTowaryZCecha(int idCechy, List<int> listaPrzeslana = null)
        {
            InsERT.Moria.Asortymenty.ICechyAsortymentu cechy = Sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.ICechyAsortymentu>();
            InsERT.Moria.ModelDanych.CechaAsortymentu cecha = cechy.Dane.Wszystkie().Where(ca => ca.Id == idCechy).FirstOrDefault();
            List<int> lista = new List<int>();
            if (cecha != null)
            {
                ICollection<Asortyment> asortymenty = cecha.Asortymenty;
                if (listaPrzeslana == null)
                    lista = asortymenty.Select(t => t.Id).ToList();
                else
                    lista = asortymenty.Where(asor => listaPrzeslana.Contains(asor.Id)).Select(t => t.Id).ToList();
            }
            return lista;
        }
        /// <summary>
        /// Works like the feature version but for a group's items. An unknown group, or no overlap
        /// with the passed list, gives an empty list.
        /// </summary>
        public static List<int> Towary_PobierzTowaryZGrupa(int idGrupy, List<int> listaPrzeslana = null)
        {
            InsERT.Moria.Asortymenty.IGrupyAsortymentu grupy = Sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IGrupyAsortymentu>();
            InsERT.Moria.ModelDanych.GrupaAsortymentu grupa = grupy.Dane.Wszystkie().Where(g => g.Id == idGrupy).FirstOrDefault();
            List<int> lista = new List<int>();
            if (grupa != null)
            {
                ICollection<Asortyment> asortymenty = grupa.Asortymenty;
                if (listaPrzeslana==null)
                    lista = asortymenty.Select(t => t.Id).ToList();
                else
                    lista = asortymenty.Where(asor=>listaPrzeslana.Contains(asor.Id)).Select(t => t.Id).ToList();
            }
            return lista;
        }  

        /// <summary>
        /// Returns -1 when the item is missing or its save fails, in which case an error is
        /// recorded. Otherwise it returns the feature's Id. If creating a new feature fails, a
        /// warning is recorded and the item is still saved without it.
        /// </summary>
        public static int Towary_DodajCeche(int idAsortymentu, string wartoscCechy)
        {
            //find asortyment
            InsERT.Moria.Asortymenty.IAsortymenty asortymenty = Sfera.PodajObiektTypu <InsERT.Moria.Asortymenty.IAsortymenty>();
            InsERT.Moria.ModelDanych.Asortyment asortyment = asortymenty.Dane.Wszystkie().Where(a => a.Id == idAsortymentu).FirstOrDefault();
            if (asortyment == null)
                return -1;
            // The found row is wrapped in an object that can be saved with Zapisz and is disposed
            // on every path below.
            InsERT.Moria.Asortymenty.IAsortyment aso = asortymenty.Znajdz(asortyment);
            //find cecha
            InsERT.Moria.Asortymenty.ICechyAsortymentu cechy = Sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.ICechyAsortymentu>();
            InsERT.Moria.Asortymenty.ICechaAsortymentu cecha = cechy.Znajdz(wartoscCechy);
            if (cecha != null)
            {
                aso.Dane.Cechy.Add(cecha.Dane);
            }
            else
            {
                cecha = cechy.Utworz();
                cecha.Dane.Nazwa = wartoscCechy;
                // A new feature is saved before it is added, so it exists as its own record when
                // the item is saved.
                if (!cecha.Zapisz())
                {
                    cecha.WypiszBledy();
                    warningi_DodawaniaProduktow += Rozszerzenia.getBledy() + "\n";
                    cecha.Dispose();
                }
                else
                {
                    aso.Dane.Cechy.Add(cecha.Dane);
                    cecha.Dispose();
                }
            }
            if (!aso.Zapisz())
            {
                aso.WypiszBledy();
                errory_DodawaniaProduktow += Rozszerzenia.getBledy() + "\n";
                aso.Dispose();
                return -1;
            }
            aso.Dispose();
            return cecha.Dane.Id;
        }
        /// <summary>
        /// Works like Towary_DodajCeche, but Grupa is a single property, so assigning it replaces
        /// any group the item had. A group that fails to save leaves the item's group unchanged.
        /// </summary>
        public static int Towary_DodajGrupe(int idAsortymentu, string nazwaGrupy)
        {
            //find asortyment
            InsERT.Moria.Asortymenty.IAsortymenty asortymenty = Sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
            InsERT.Moria.ModelDanych.Asortyment asortyment = asortymenty.Dane.Wszystkie().Where(a => a.Id == idAsortymentu).FirstOrDefault();
            if (asortyment == null)
                return -1;
            InsERT.Moria.Asortymenty.IAsortyment aso = asortymenty.Znajdz(asortyment);
            //find grupa
            InsERT.Moria.Asortymenty.IGrupyAsortymentu grupy = Sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IGrupyAsortymentu>();
            InsERT.Moria.Asortymenty.IGrupaAsortymentu grupa = grupy.Znajdz(nazwaGrupy);
            if (grupa != null)
                aso.Dane.Grupa = grupa.Dane;
            else
            {
                grupa = grupy.Utworz();
                grupa.Dane.Nazwa = nazwaGrupy;
                if (!grupa.Zapisz())
                {
                    grupa.WypiszBledy();
                    warningi_DodawaniaProduktow += Rozszerzenia.getBledy() + "\n";
                    grupa.Dispose();
                }
                else
                {
                    aso.Dane.Grupa = grupa.Dane;
                    grupa.Dispose();
                }
            }
            if (!aso.Zapisz())
            {
                aso.WypiszBledy();
                errory_DodawaniaProduktow += Rozszerzenia.getBledy() + "\n";
                aso.Dispose();
                return -1;
            }
            aso.Dispose();
            return grupa.Dane.Id;
        }
    }
}
