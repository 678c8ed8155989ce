/*
 * Static helpers over the InsERT Sfera API: they find an Asortyment either by the text value of an
 * advanced custom field or by one chosen property, and they create advanced custom-field accessors
 * for several document types, Podmiot and Asortyment. Every method reads the shared static Sfera
 * handle, so it must be assigned before any call. Each accessor method first asks the
 * configuration whether the type supports advanced custom fields and then whether any are defined,
 * and creates the accessor only when both hold, otherwise returning null. Failures are handled in
 * three ways: swallowed with a null result, reported through an out string, or rethrown with the
 * method name prefixed.
 */
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using InsERT.Moria.Sfera;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Uzytkownicy;
using InsERT.Mox.ObiektyBiznesowe;
using System;
using System.Linq;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {

        /// <summary>
        /// Shared handle used by every method below; if it is null, each call fails inside its own
        /// try and so returns null, fills Error or rethrows, depending on the method.
        /// </summary>
        public static Uchwyt Sfera { get; set; }


        /// <summary>
        /// filtrowanie towarow po polu wlasnym o nazwie z parametru nazwaPolaWlasnego oraz fraza z dokumentu
        /// </summary>
        /// <returns>zwraca towar o szukanym polu wlasnym</returns>
        public static Asortyment Asortyment_Szukaj(string fraza, string nazwaPolaWlasnego, bool pole)
        {

            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();

                //szukanie pola wlasnego o okreslonej nazwie
                IZaawansowanePoleWlasne pPoleWlasne;
                // If no field with this name is defined for Asortyment, nothing is scanned and the
                // method falls through to return null.
                if (konfiguracja.SprobujPobracZaawansowanePoleWlasne<Asortyment>(nazwaPolaWlasnego, out pPoleWlasne))
                {
                    // This throw is caught by the outer catch, so an empty phrase just yields null
                    // to the caller.
                    if (fraza == "")
                    {
                        throw (new SystemException("Puste pole własne; "));
                    }

                    // Stays 0 when no item matches, and the final lookup then searches the list
                    // for Id 0.
                    int id = 0;
                    IAsortymenty asortymenty = Sfera.PodajObiektTypu<IAsortymenty>();
                    // Every item is loaded into memory and scanned linearly, with one accessor
                    // created per item, so the cost grows with the whole assortment.
                    var objs = asortymenty.Dane.Wszystkie().ToList();
                    for (var i = 0; i < objs.Count; i++)
                    {
                        // A failure while reading one item's field is ignored by the empty catch,
                        // and the scan moves on to the next item.
                        try
                        {
                            var adv = Sfera.UtworzPolaWlasneAdv2Accessor(objs[i], true);
                            var v = adv.PobierzWartoscTypuTekst(nazwaPolaWlasnego);

                            // Exact, case-sensitive string equality; the first match wins and
                            // break stops the scan. Example: with field values "A1", "B2", "B2"
                            // and fraza "B2", the Id of the second item is kept.
                            if (v == fraza)
                            {
                                id = objs[i].Id;
                                break;
                            }
                        }
                        catch { }
                    }

                    // Looks the item up again by the remembered Id in the already loaded list.
                    return objs.Where(x => x.Id == id).FirstOrDefault();
                }

            }
            catch (Exception)
            {

            }

            return null;
        }


        /// <summary>
        /// Overload that compares sKlucz with one property chosen by parametry, Symbol by default.
        /// </summary>
        public static Asortyment Asortyment_Szukaj(string sKlucz, NexoRozpoznajTowarPo parametry = NexoRozpoznajTowarPo.Symbol)
        {
            Asortyment Towar = null;
            try
            {
                IAsortymenty asortymenty = Sfera.PodajObiektTypu<IAsortymenty>();

                // An enum value not listed here leaves Towar null.
                switch (parametry)
                {
                    case NexoRozpoznajTowarPo.Symbol:
                        // SingleOrDefault throws when more than one item matches; the catch below
                        // swallows it, so duplicate keys give null just like no match.
                        Towar = asortymenty.Dane.Wszystkie().SingleOrDefault(x => x.Symbol == sKlucz);
                        break;

                    case NexoRozpoznajTowarPo.Nazwa:
                        Towar = asortymenty.Dane.Wszystkie().SingleOrDefault(x => x.Nazwa == sKlucz);
                        break;

                    case NexoRozpoznajTowarPo.KodKreskowy:
                        // Compares only the primary barcode of the base unit of measure, not any
                        // other barcode of the item.
                        Towar = asortymenty.Dane.Wszystkie().SingleOrDefault(x => x.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod == sKlucz);
                        break;

                    case NexoRozpoznajTowarPo.SymbolDostawcy:
                        // Only the symbol held by the primary supplier's data is compared.
                        Towar = asortymenty.Dane.Wszystkie().SingleOrDefault(x => x.DaneAsortymentuDostawcyPodstawowego.Symbol == sKlucz);
                        break;
                }
            }
            catch (Exception)
            {

            }
            return Towar;
        }




        #region AccessorPolWlasnych

        #region DokumentZK


        /// <summary>
        /// Accessor for a ZK document. Returning null with an empty Error means fields are
        /// unsupported or undefined for the type; null with a non-empty Error means an exception
        /// occurred.
        /// </summary>
        public static IPolaWlasneAdv2Accessor AccessorPolWlasnychDokumentZK(DokumentZK zamowienie, out string Error)
        {
            // Set first so that every return path leaves the out parameter assigned.
            Error = "";
            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                bool bObslugujePolaWlasne = konfiguracja.ObslugujeZaawansowanePolaWlasne(typeof(DokumentZK));
                bool bPosiadaPolaWlasne = false;
                // Definitions are queried only when the type supports advanced fields at all.
                if (bObslugujePolaWlasne) bPosiadaPolaWlasne = konfiguracja.PosiadaZaawansowanePolaWlasne(typeof(DokumentZK));
                if (bObslugujePolaWlasne && bPosiadaPolaWlasne)
                {

                    return Sfera.UtworzPolaWlasneAdv2Accessor(zamowienie, true);
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept, prefixed with the method name so the caller can tell
                // where it came from.
                Error = "AccessorPolWlasnychDokumentZK: " + ex.Message;
            }
            return null;
        }

        #endregion

        #region DokumentZD


        /// <summary>
        /// Same check-then-create pattern for DokumentZD, with its own prefix in Error.
        /// </summary>
        public static IPolaWlasneAdv2Accessor AccessorPolWlasnychDokumentZD(DokumentZD zamowienie, out string Error)
        {
            Error = "";
            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                bool bObslugujePolaWlasne = konfiguracja.ObslugujeZaawansowanePolaWlasne(typeof(DokumentZD));
                bool bPosiadaPolaWlasne = false;
                if (bObslugujePolaWlasne) bPosiadaPolaWlasne = konfiguracja.PosiadaZaawansowanePolaWlasne(typeof(DokumentZD));
                if (bObslugujePolaWlasne && bPosiadaPolaWlasne)
                {

                    return Sfera.UtworzPolaWlasneAdv2Accessor(zamowienie, true);
                }
            }
            catch (Exception ex)
            {
                Error = "AccessorPolWlasnychDokumentZD: " + ex.Message;
            }
            return null;
        }

        #endregion

        #region DokumentDS

        /// <summary>
        /// Same pattern for DokumentDS; the document itself is not checked, only its type's
        /// configuration.
        /// </summary>
        public static IPolaWlasneAdv2Accessor AccessorPolWlasnychDokumentDS(DokumentDS dokument, out string Error)
        {
            Error = "";
            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                bool bObslugujePolaWlasne = konfiguracja.ObslugujeZaawansowanePolaWlasne(typeof(DokumentDS));
                bool bPosiadaPolaWlasne = false;
                if (bObslugujePolaWlasne) bPosiadaPolaWlasne = konfiguracja.PosiadaZaawansowanePolaWlasne(typeof(DokumentDS));
                if (bObslugujePolaWlasne && bPosiadaPolaWlasne)
                {

                    return Sfera.UtworzPolaWlasneAdv2Accessor(dokument, true);
                }
            }
            catch (Exception ex)
            {
                Error = "AccessorPolWlasnychDokumentDS: " + ex.Message;
            }
            return null;
        }
        #endregion
        #region DokumentWZ
        /// <summary>
        /// Same pattern for DokumentWZ, returning null with Error set on an exception.
        /// </summary>
        public static IPolaWlasneAdv2Accessor AccessorPolWlasnychDokumentWZ(DokumentWZ dokument, out string Error)
        {
            Error = "";
            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                bool bObslugujePolaWlasne = konfiguracja.ObslugujeZaawansowanePolaWlasne(typeof(DokumentWZ));
                bool bPosiadaPolaWlasne = false;
                if (bObslugujePolaWlasne) bPosiadaPolaWlasne = konfiguracja.PosiadaZaawansowanePolaWlasne(typeof(DokumentWZ));
                if (bObslugujePolaWlasne && bPosiadaPolaWlasne)
                {
                    return Sfera.UtworzPolaWlasneAdv2Accessor(dokument, true);
                }
            }
            catch (Exception ex)
            {
                Error = "AccessorPolWlasnychDokumentWZ: " + ex.Message;
            }
            return null;
        }
        #endregion
        #region DokumentPZ

        /// <summary>
        /// Same pattern for DokumentPZ.
        /// </summary>
        public static IPolaWlasneAdv2Accessor AccessorPolWlasnychDokumentPZ(DokumentPZ dokument, out string Error)
        {
            Error = "";
            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                bool bObslugujePolaWlasne = konfiguracja.ObslugujeZaawansowanePolaWlasne(typeof(DokumentPZ));
                bool bPosiadaPolaWlasne = false;
                if (bObslugujePolaWlasne) bPosiadaPolaWlasne = konfiguracja.PosiadaZaawansowanePolaWlasne(typeof(DokumentPZ));
                if (bObslugujePolaWlasne && bPosiadaPolaWlasne)
                {
                    return Sfera.UtworzPolaWlasneAdv2Accessor(dokument, true);
                }
            }
            catch (Exception ex)
            {
                Error = "AccessorPolWlasnychDokumentPZ: " + ex.Message;
            }
            return null;
        }
        #endregion
        #region DokumentDZ
        /// <summary>
        /// Same pattern for DokumentDZ.
        /// </summary>
        public static IPolaWlasneAdv2Accessor AccessorPolWlasnychDokumentDZ(DokumentDZ dokument, out string Error)
        {
            Error = "";
            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                bool bObslugujePolaWlasne = konfiguracja.ObslugujeZaawansowanePolaWlasne(typeof(DokumentDZ));
                bool bPosiadaPolaWlasne = false;
                if (bObslugujePolaWlasne) bPosiadaPolaWlasne = konfiguracja.PosiadaZaawansowanePolaWlasne(typeof(DokumentDZ));
                if (bObslugujePolaWlasne && bPosiadaPolaWlasne)
                {
                    return Sfera.UtworzPolaWlasneAdv2Accessor(dokument, true);

                }
            }
            catch (Exception ex)
            {
                Error = "AccessorPolWlasnychDokumentDZ: " + ex.Message;
            }
            return null;
        }

        #endregion


        #endregion



        #region AccessorPolWlasnychPodmiot

        /// <summary>
        /// Unlike the document variants there is no Error parameter: exceptions are rethrown
        /// instead of being reported through a string.
        /// </summary>
        public static IPolaWlasneAdv2Accessor AccessorPolWlasnychPodmiot(Podmiot podmiot)
        {
            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                bool bObslugujePolaWlasne = konfiguracja.ObslugujeZaawansowanePolaWlasne(typeof(Podmiot));
                bool bPosiadaPolaWlasne = false;
                if (bObslugujePolaWlasne) bPosiadaPolaWlasne = konfiguracja.PosiadaZaawansowanePolaWlasne(typeof(Podmiot));
                if (bObslugujePolaWlasne && bPosiadaPolaWlasne)
                {

                    return Sfera.UtworzPolaWlasneAdv2Accessor(podmiot, true);

                }
            }
            catch (Exception ex)
            {
                // A new Exception carries only the prefixed message; the original exception is not
                // attached as an inner exception, so its type and stack trace are not passed on.
                throw (new Exception("AccessorPolWlasnychPodmiot: " + ex.Message));
            }
            // Reached when Podmiot does not support advanced fields or has none defined.
            return null;
        }
        #endregion


        #region AccessorPolWlasnychAsortyment

                
        /// <summary>
        /// Same pattern as the Podmiot accessor, applied to an Asortyment; the scan in the first
        /// Asortyment_Szukaj builds accessors directly instead of calling this method.
        /// </summary>
        public static IPolaWlasneAdv2Accessor AccessorPolWlasnychAsortyment(Asortyment asortyment)
        {
            try
            {
                IZaawansowanePolaWlasne konfiguracja = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                bool bObslugujePolaWlasne = konfiguracja.ObslugujeZaawansowanePolaWlasne(typeof(Asortyment));
                bool bPosiadaPolaWlasne = false;
                if (bObslugujePolaWlasne) bPosiadaPolaWlasne = konfiguracja.PosiadaZaawansowanePolaWlasne(typeof(Asortyment));
                if (bObslugujePolaWlasne && bPosiadaPolaWlasne)
                {

                    return Sfera.UtworzPolaWlasneAdv2Accessor(asortyment, true);
                }
            }
            catch (Exception ex)
            {
                // As for Podmiot, callers must catch this, since only the message with the
                // method-name prefix survives.
                throw (new Exception("AccessorPolWlasnychAsortyment: " + ex.Message));
            }
            // Null here means the Asortyment type has no usable advanced fields, not that an error
            // occurred.
            return null;
        }
        #endregion


    }
}
