/*
 * Wraps Sfera business objects, taken through Sfera.PodajObiektTypu, in static helpers for a sales
 * integration. They look up business partners (Podmiot) by NIP, name, symbol, NIPUE, PESEL, REGON
 * or a custom field. They also list warehouse symbols and document category names, and build a
 * customer order in the shared static Zamowienie field. Orders need a fixed call order:
 * Zamowienie_Utworz first creates and saves an empty order, then each Zamowienie_DodajPozycje call
 * adds one line to that same object and saves again. The lookups differ on ambiguity: some throw
 * when several partners match, some return null, and some take the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.Sfera;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.PolaWlasne2;
using InsERT.Moria.Asortymenty;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        /// <summary>
        /// Returns true only when the first partner found for the NIP is flagged as the user's own
        /// company. It returns false when no partner has that NIP. The NIP is passed to the search
        /// as given, with no stripping of dashes or spaces.
        /// </summary>
        public static bool CzyNIPPoprawny(string NIP)
        {
            var pp = Sfera.PodajObiektTypu<IPodmioty>();
            IQueryable<Podmiot> Podmioty = pp.Dane.WyszukajWgNIP(NIP);
            if (Podmioty.Count() > 0)
            {
                var podmiot = Podmioty.FirstOrDefault();
                return (podmiot.JestMojaFirma() == true);
            }
            else
                return false;
        }

        /// <summary>
        /// Tworzy zamówienie od klienta (ZK) dla kontrahenta o podanym ID i zapisuje je. Pozycje dodaje
        /// potem Zamowienie_DodajPozycje. Zwraca ID zamówienia, -1 gdy nie ma kontrahenta lub zapis się nie udał.
        /// </summary>
        public static int Zamowienie_Utworz(int idKontrahenta)
        {
            // Finds the partner by exact Id. A missing Id leaves klient null.
            Podmiot klient = Sfera.PodajObiektTypu<IPodmioty>().Dane.Wszystkie().Where(p => p.Id == idKontrahenta).FirstOrDefault();
            // A previous order stays as it was saved; the new one, or none, takes its place.
            if (Zamowienie != null)
                Zamowienie.Dispose();
            // The shared field is cleared before klient is checked, so a -1 result also leaves no
            // current order. A following Zamowienie_DodajPozycje call then throws.
            Zamowienie = null;
            if (klient == null)
                return -1;
            // The order is saved with only the partner set, so the returned Id belongs to a stored
            // order that has no lines yet.
            Zamowienie = Sfera.PodajObiektTypu<IZamowieniaOdKlientow>().Utworz();
            Zamowienie.Dane.Podmiot = klient;
            if (!Zamowienie.Zapisz())
            {
                Zamowienie.WypiszBledy();
                Zamowienie.Dispose();
                Zamowienie = null;
                return -1;
            }
            return Zamowienie.Dane.Id;
        }

        /// <summary>
        /// Adds one line to the order created by the last successful Zamowienie_Utworz and saves
        /// the whole order. It throws when there is no current order, when the product Id is
        /// unknown, or when the save fails. After a failed save the order object stays in
        /// Zamowienie.
        /// </summary>
        public static void Zamowienie_DodajPozycje(int idAsortymentu, int ilosc, decimal cenaBruttoJm)
        {
            if (Zamowienie == null)
            {
                throw new Exception("Nie można dodać pozycji do zamówienia, ponieważ nie zostało poprawnie utworzone.");
            }

            // An Id of zero or below adds nothing and saves nothing, and no error is raised.
            if (idAsortymentu > 0)
            {
                Asortyment asortyment = Sfera.PodajObiektTypu<IAsortymenty>().Dane.Wszystkie().Where(a => a.Id == idAsortymentu).FirstOrDefault();
                if (asortyment == null)
                    throw ExBrakTowaru;
                // The quantity is counted in the product's sales unit.
                var pozycjaDokumentu = Zamowienie.Pozycje.Dodaj(asortyment, ilosc, asortyment.JednostkaSprzedazy);

                // The given price is taken as the gross unit price after discount. For example, 2
                // units at 12.30 set BruttoPoRabacie to 12.30, not 24.60.
                pozycjaDokumentu.Cena.BruttoPoRabacie = cenaBruttoJm;
                // Each line is saved with the order at once.
                if (!Zamowienie.Zapisz())
                {
                    Zamowienie.WypiszBledy();
                    // The message ends with the text returned by Rozszerzenia.getBledy after
                    // WypiszBledy has run.
                    throw new Exception("Błąd zapisu zamówienia:\n\n" + Rozszerzenia.getBledy());
                }
            }
        }

        /// <summary>
        /// Returns the symbols of all warehouses, sorted with the current culture's default string
        /// comparison.
        /// </summary>
        public static List<string> LadujMagazyny()
        {
            List<string> magazyny = Sfera.PodajObiektTypu<IMagazyny>().Dane.Wszystkie()
                .Select(m => m.Symbol)
                .ToList();
            magazyny.Sort();
            return magazyny;
        }

        public static List<string> LadujKategorieDokumentow()
        {
            List<string> kategorieDokumentow = Sfera.PodajObiektTypu<IKategorieDokumentow>().Dane.Wszystkie()
                .Select(k => k.Nazwa)
                .ToList();
            // "brak" is added before sorting, so it takes its alphabetical place among the
            // category names rather than a fixed first or last slot.
            kategorieDokumentow.Add("brak");
            kategorieDokumentow.Sort();
            return kategorieDokumentow;
        }

        /// <summary>
        /// Returns the text before the first occurrence of the separator. For "abc-def" with "-",
        /// the index is 3 and the result is "abc". A separator at position 0, or one that is
        /// absent, gives "".
        /// </summary>
        private static string PobierzNazwePrzedSeparatorem( string str, string separator)
        {
            int index = str.IndexOf(separator);

            if (index > 0)
            {
                return str.Substring(0, index);
            }
            else
                return "";
        }

        private static string PobierzNazwePoSeparatorze(string str, string separator)
        {
            int index = str.IndexOf(separator);

            // For "abc-def" with "-", the index is 3 and the result is Substring(4), which is
            // "def". The text skips exactly one character past the index, and a separator at
            // position 0 or an absent one gives "".
            if ((index > 0) && ((index + 1) <= str.Length))
            {
                return str.Substring(index + 1);
            }
            else
                return "";
        }

        /// <summary>
        /// Returns whatever WyszukajWgSUN yields for the phrase. It does not check JestMojaFirma
        /// itself.
        /// </summary>
        public static Podmiot DajMojaFirma(string fraza)
        {
            var pp = Sfera.PodajObiektTypu<IPodmioty>();

            var podmiot = pp.Dane.WyszukajWgSUN(fraza);

            return podmiot;
        }

        /// <summary>
        /// Looks up a partner by NIP and, when needed, by name. Both values must be non-empty or a
        /// SystemException is thrown. Unknown keys fall through to null.
        /// </summary>
        public static Podmiot Kontrahent_Szukaj(string NIP, string Nazwa, NexoRozpoznajKontrahentaPo klucz)
        {
            var pp = Sfera.PodajObiektTypu<IPodmioty>();

            IQueryable<Podmiot> Podmioty;
            switch (klucz)
            {
                case NexoRozpoznajKontrahentaPo.NIP_I_Nazwa_Skrocona:
                    {
                        if (string.IsNullOrEmpty(NIP) || string.IsNullOrEmpty(Nazwa))
                        {
                            throw new System.SystemException("Puste pole: NIP || Nazwa klienta.");
                        }

                        Podmioty = pp.Dane.WyszukajWgNIP(NIP);

                        if (!Podmioty.Any())
                        {
                            // The retry strips dashes and spaces, so "12-34 56" is searched again
                            // as "123456". It runs only when the exact text found nothing.
                            var Nip2 = NIP.Replace("-", "").Replace(" ", "");
                            Podmioty = pp.Dane.WyszukajWgNIP(Nip2);
                        }

                        if (!Podmioty.Any())
                        {
                            return null;
                        }

                        // A single NIP match is returned even if its short name differs from
                        // Nazwa. The name is used only to choose among several partners sharing
                        // the NIP.
                        if (Podmioty.Count() == 1)
                        {
                            return Podmioty.First();
                        }
                       

                        // Exactly one partner must have this exact short name. Zero matches, or
                        // two or more, give null instead of an exception.
                        var l = Podmioty.Where(x => x.NazwaSkrocona == Nazwa).ToList();
                        if (l.Count == 1)
                        {
                            return l.Single();
                        }
                        return null;
                    }
                case NexoRozpoznajKontrahentaPo.NIP_I_Nazwa_Pelna:
                    {
                        if (string.IsNullOrEmpty(NIP) || string.IsNullOrEmpty(Nazwa))
                        {
                            throw new System.SystemException("Puste pole: NIP || Nazwa klienta.");
                        }

                        Podmioty = pp.Dane.WyszukajWgNIP(NIP);

                        if (!Podmioty.Any())
                        {
                            var Nip2 = NIP.Replace("-", "").Replace(" ", "");
                            Podmioty = pp.Dane.WyszukajWgNIP(Nip2);
                        }

                        if (!Podmioty.Any())
                        {
                            return null;
                        }

                        if (Podmioty.Count() == 1)
                        {
                            return Podmioty.First();
                        }
                        // Same as the short-name case, but compares the company's full name,
                        // Firma.Nazwa.
                        var l = Podmioty.Where(x => x.Firma.Nazwa == Nazwa).ToList();
                        if (l.Count == 1)
                        {
                            return l.Single();
                        }
                        return null;
                    }
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Finds one partner by a single key, NIP by default. Only an empty string is rejected as
        /// empty input. Depending on the key, a missing partner gives null and several matches
        /// throw a SystemException.
        /// </summary>
        public static Podmiot Kontrahent_Szukaj(string fraza, NexoRozpoznajKontrahentaPo klucz = NexoRozpoznajKontrahentaPo.NIP)
        {
            var pp = Sfera.PodajObiektTypu<IPodmioty>();

            IQueryable<Podmiot> Podmioty;
            switch (klucz)
            {
                case NexoRozpoznajKontrahentaPo.Symbol:
                    if (fraza == string.Empty)
                    {
                        throw new System.SystemException("Puste pole: symbol; ");
                    }

                    // Symbol lookup goes through Znajdz. The returned business object is cast to
                    // IPodmiot to reach its data.
                    var klientP = pp.Znajdz(fraza);

                    if (klientP != null)
                    {
                        return ((IPodmiot)klientP).Dane;
                    }
                    break;
                case NexoRozpoznajKontrahentaPo.Nazwa:
                    if (fraza == string.Empty)
                    {
                        throw new System.SystemException("Puste pole: Nazwa klienta; ");
                    }
                    // Every "&" is removed before the name search, so "A&B" is searched as "AB".
                    fraza = fraza.Replace("&", "");

                    var Dane = pp.Dane.WyszukajWgNazwy(fraza);

                    // One name match is returned and several throw. No match breaks out to the
                    // final null.
                    if ((Dane != null) && (Dane.Count() == 1))
                    {
                        return Dane.First();
                    }
                    else if(Dane.Count() > 1)
                    {
                        throw new System.SystemException("Istnieje kilka podmiotów o takiej samej nazwie (" + fraza + ").\n");
                    }
                    break;
                case NexoRozpoznajKontrahentaPo.NIP:
                    if (fraza == string.Empty)
                    {
                         throw new System.SystemException("Puste pole: NIP; ");
                    }

                    Podmioty = pp.Dane.WyszukajWgNIP(fraza);

                    if (Podmioty.Count() == 0)
                    {
                        // As in the NIP-and-name lookup, the retry uses the phrase with dashes and
                        // spaces removed, and only after an exact search found nothing.
                        var Nip2 = fraza.Replace("-", "");
                        Nip2 = Nip2.Replace(" ", "");
                        Podmioty = pp.Dane.WyszukajWgNIP(Nip2);
                    }

                    if (Podmioty.Count() == 1)
                    {
                        return Podmioty.First();
                    }
                    else if (Podmioty.Count() > 1)
                    {
                        throw new System.SystemException("Istnieje kilka podmiotów o takiem samym nr NIP (" + fraza + ").\n");
                    }
                    break;

                case NexoRozpoznajKontrahentaPo.NIPUE:
                    if (fraza == string.Empty)
                    {
                        throw new System.SystemException("Puste pole NIPUE; ");
                    }
                    // Loads every partner into memory and returns the first with an exactly equal
                    // NIPUE. No ambiguity check is done here, and no match gives null.
                    var podmiotyL = pp.Dane.Wszystkie().ToList();
                    return podmiotyL.Where(p => p.NIPUE == fraza).FirstOrDefault();

                case NexoRozpoznajKontrahentaPo.Pesel:
                    {
                        if (fraza == string.Empty)
                        {
                            throw new System.SystemException("Puste pole: Pesel; ");
                        }

                        // Only persons are searched by PESEL. When none matches, the phrase with
                        // dashes and spaces removed is searched as a NIP among all partners.
                        Podmioty = pp.Dane.WszystkieOsoby().Where(x => x.Osoba.PESEL == fraza);

                        if (Podmioty.Count() == 0)
                        {
                            var Nip2 = fraza.Replace("-", "");
                            Nip2 = Nip2.Replace(" ", "");
                            Podmioty = pp.Dane.WyszukajWgNIP(Nip2);
                        }

                        if (Podmioty.Count() == 1)
                        {
                            return Podmioty.First();
                        }
                        else if (Podmioty.Count() > 1)
                        {
                            throw new System.SystemException("Istnieje kilka podmiotów o takiem samym nr NIP (" + fraza + ").\n");
                        }
                        break;
                    }
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Works like the enum overload, but the key is text matched after ToLower, so "NIP" and
        /// "nip" behave the same. It adds a REGON key and has no PESEL key. Any other key text is
        /// read as the name of a custom field.
        /// </summary>
        public static  Podmiot Kontrahent_Szukaj(string fraza, string rozpoznajPo)
        {
            var pp = Sfera.PodajObiektTypu<IPodmioty>();

            IQueryable<Podmiot> Podmioty;

            switch (rozpoznajPo.ToLower())
            {
                case "symbol":
                    if (fraza == string.Empty)
                    {
                        throw new System.SystemException("Puste pole: symbol; ");
                    }

                    var klientP = pp.Znajdz(fraza);

                    if (klientP != null)
                    {
                        return ((IPodmiot)klientP).Dane;
                    }
                    break;
                case "nazwa":
                    if (fraza == string.Empty)
                    {
                        throw new System.SystemException("Puste pole: Nazwa klienta; ");
                    }
                    fraza = fraza.Replace("&", "");

                    var Dane = pp.Dane.WyszukajWgNazwy(fraza);

                    if ((Dane != null) && (Dane.Count() == 1))
                    {
                        return Dane.First();
                    }
                    else if (Dane.Count() > 1)
                    {
                        throw new System.SystemException("Istnieje kilka podmiotów o takiej samej nazwie (" + fraza + ").\n");
                    }
                    break;
                case "nip":
                    if (fraza == string.Empty)
                    {
                        throw new System.SystemException("Puste pole: NIP; ");
                    }

                    Podmioty = pp.Dane.WyszukajWgNIP(fraza);

                    if (Podmioty.Count() == 0)
                    {
                        var Nip2 = fraza.Replace("-", "");
                        Nip2 = Nip2.Replace(" ", "");
                        Podmioty = pp.Dane.WyszukajWgNIP(Nip2);
                    }

                    if (Podmioty.Count() == 1)
                    {
                        return Podmioty.First();
                    }
                    else if (Podmioty.Count() > 1)
                    {
                        throw new System.SystemException("Istnieje kilka podmiotów o takiem samym nr NIP (" + fraza + ").\n");
                    }
                    break;
                case "nipue":
                    if (fraza == string.Empty)
                    {
                        throw new System.SystemException("Puste pole NIPUE; ");
                    }
                    var podmiotyL = pp.Dane.Wszystkie().ToList();
                    return podmiotyL.Where(p => p.NIPUE == fraza).FirstOrDefault();

                case "regon":
                    if (fraza == string.Empty)
                    {
                        throw new System.SystemException("Puste pole REGON; ");
                    }

                    // Reuses podmiotyL, the in-memory list of all partners, and returns the first
                    // one whose company REGON equals the phrase exactly.
                    podmiotyL = pp.Dane.Wszystkie().ToList();
                    return podmiotyL.Where(p => p.Firma.REGON == fraza).FirstOrDefault();

                default:
                    {
                        if (fraza == string.Empty)
                        {
                            throw new System.SystemException("Puste pole własne; ");
                        }

                        var podmiotyList = pp.Dane.Wszystkie().ToList();

                        // Compares the custom field's text form exactly with the phrase and
                        // returns the first match from the full list. An empty field reads as "".
                        return podmiotyList.Where(p => Convert.ToString(p.PolaWlasneAdv2.PobierzWartoscPola(rozpoznajPo)) == fraza).FirstOrDefault();
                    }
            }

            return null;
        }

        /// <summary>
        /// Returns the first person with exactly this first and last name whose full
        /// primary-address line contains both the street and the city text, or null. The address
        /// match is by substring, so "Main" also matches "Mainstreet".
        /// </summary>
        public static Podmiot Osoba_Szukaj(string imie, string nazwisko, string ulica, string miasto)
        {
            var pp = Sfera.PodajObiektTypu<IPodmioty>();

            return pp.Dane.WszystkieOsoby().Where(x => x.Osoba.Imie == imie && x.Osoba.Nazwisko == nazwisko && x.AdresPodstawowy.LiniaCalosc.Contains(ulica) && x.AdresPodstawowy.LiniaCalosc.Contains(miasto)).FirstOrDefault();
        }

        /// <summary>
        /// Exact-name lookup of a delivery method. It returns the first match, or null when none
        /// matches.
        /// </summary>
        public static SposobDostawy SposobDostawySzukaj(string nazwa)
        {
            var sda = Sfera.PodajObiektTypu<ISposobyDostaw>();
            return sda.Dane.Wszystkie().Where(x => x.Nazwa == nazwa).FirstOrDefault();
        }

        /// <summary>
        /// Finds the first partner whose text custom field equals the phrase. It returns null when
        /// the field is not defined for Podmiot. Any exception in the outer block, including the
        /// one for an empty phrase, also ends as null.
        /// </summary>
        public static Podmiot Kontrahent_Szukaj(string fraza, string nazwaPolaWlasnego, bool pole)
        {
            try
            {
                var pwa = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();

                if (pwa.SprobujPobracZaawansowanePoleWlasne<Podmiot>(nazwaPolaWlasnego, out IZaawansowanePoleWlasne zpw))
                {
                    if (string.IsNullOrEmpty(fraza))
                    {
                        throw new System.SystemException("Puste pole własne; ");
                    }

                    {
                        // id stays 0 when no partner matches. The final lookup then searches the
                        // list for Id 0.
                        int id = 0;
                        var pp = Sfera.PodajObiektTypu<IPodmioty>();
                        var list = pp.Dane.Wszystkie().ToList();

                        for (var i = 0; i < list.Count; i++)
                        {
                            try
                            {
                                // An accessor is built for each partner in turn. An exception
                                // while reading one partner's field is swallowed and the loop goes
                                // on to the next partner.
                                var pa = Sfera.UtworzPolaWlasneAdv2Accessor(list[i], true);

                                var v = pa.PobierzWartoscTypuTekst(nazwaPolaWlasnego);

                                if (v == fraza)
                                {
                                    id = list[i].Id;
                                    break;
                                }
                            }
                            catch
                            {

                            }
                        }
                        // The loop stops at the first match, so among partners with equal values
                        // the earliest in the list wins.
                        return list.Where(x => x.Id == id).FirstOrDefault();
                    }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Tries NIP, NIPUE and case-insensitive short name against every partner in memory, then
        /// falls back to Znajdz. Any exception yields null. If Znajdz returns null, reading Dane
        /// throws and the catch leaves ps null.
        /// </summary>
        public static Podmiot Kontrahent_Szukaj(string fraza)
        {
            Podmiot ps = null;
            try
            {
                var pp = Sfera.PodajObiektTypu<IPodmioty>();
                var list = pp.Dane.Wszystkie().ToList();

                // A partner matching any of the three fields is taken, first in list order. For
                // example, "ABC" matches a short name "abc".
                ps = list.Where(x => x.NIP == fraza || x.NIPUE == fraza || x.NazwaSkrocona.ToLower() == fraza.ToLower()).FirstOrDefault();

                if (ps == null)
                    ps = pp.Znajdz(fraza).Dane;
            }
            catch
            {

            }
            return ps;
        }
    }

    
}
