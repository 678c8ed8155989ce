/*
 * Keeps the client import options between runs by copying them to and from the application's user
 * settings store. ZapiszParametry writes each property of a ParametryClassKlient into its matching
 * setting and then saves. DajParametry builds a new instance from the saved settings, and because
 * both methods map the same ten values, a round trip returns what was stored. Setting names do not
 * always match property names: AktualizacjaCechy is stored as AktualizacjaUsunCechy, and
 * WyszukajPoSymbolu as WyszykujPoSymbolu. Both methods swallow every exception, so callers get no
 * signal of failure.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace i_ImpExl2nexo.Models
{
    public class ParametryClassKlient
    {
        public Boolean AktualizacjaCechy { get; set; }
        public Boolean AktualizacjaZdjecia { get; set; }
        public Boolean WyszukajPoSymbolu { get; set; }
        public Boolean AktualizacjaUsunGrupyJpk { get; set; }
        public Boolean DodawanieCechy { get; set; }
        public Boolean DodawanieGrup { get; set; }
        public Boolean WyszukujPoNazwie { get; set; }
        public Boolean WyszukujPoNIP { get; set; }
        public String SciezkaDoPliku { get; set; }
        public String ConnectionStringExcel { get; set; }

        /// <summary>
        /// Save runs only after all ten assignments succeed. If any step throws, a null PC
        /// included, the empty catch hides it; values assigned before the throw stay changed in the
        /// in-memory settings but are not written out.
        /// </summary>
        public static void ZapiszParametry(ParametryClassKlient PC)
        {
            try
            {
                i_ImpExl2Nexo.Properties.Settings.Default.SciezkaDoPliku = PC.SciezkaDoPliku;
                i_ImpExl2Nexo.Properties.Settings.Default.ConnectionStringExcel = PC.ConnectionStringExcel;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunCechy = PC.AktualizacjaCechy;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunZdjecia = PC.AktualizacjaZdjecia;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu = PC.WyszukajPoSymbolu;
                i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunGrupyJpk = PC.AktualizacjaUsunGrupyJpk;
                i_ImpExl2Nexo.Properties.Settings.Default.DodawanieCechy = PC.DodawanieCechy;
                i_ImpExl2Nexo.Properties.Settings.Default.DodawanieGrup = PC.DodawanieGrup;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNIP = PC.WyszukujPoNIP;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNazwie = PC.WyszukujPoNazwie;
                i_ImpExl2Nexo.Properties.Settings.Default.Save();
            }
            catch { }
        }

        /// <summary>
        /// Starts from a fresh instance so that a read failure still returns an object. Properties
        /// read before an exception keep their settings values, and the rest stay false or null.
        /// </summary>
        public static ParametryClassKlient DajParametry()
        {
            ParametryClassKlient P = new ParametryClassKlient();
            try
            {
                P.SciezkaDoPliku = i_ImpExl2Nexo.Properties.Settings.Default.SciezkaDoPliku;
                P.ConnectionStringExcel = i_ImpExl2Nexo.Properties.Settings.Default.ConnectionStringExcel;
                P.AktualizacjaCechy = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunCechy;
                P.AktualizacjaZdjecia = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunZdjecia;
                P.WyszukajPoSymbolu = i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu;
                P.AktualizacjaUsunGrupyJpk = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunGrupyJpk;
                P.DodawanieCechy = i_ImpExl2Nexo.Properties.Settings.Default.DodawanieCechy;
                P.DodawanieGrup = i_ImpExl2Nexo.Properties.Settings.Default.DodawanieGrup;
                P.WyszukujPoNIP = i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNIP;
                P.WyszukujPoNazwie = i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNazwie;
            }
            catch { }

            return P;
        }

    }
}
