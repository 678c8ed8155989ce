/*
 * Carries the product-import options from the application settings to the import code.
 * DajParametry creates a new object on every call and copies fourteen settings into its fourteen
 * properties one by one. Nothing is cached, so a changed setting shows up on the next call. Any
 * exception while reading is swallowed and the object is returned all the same.
 */
using System;

namespace i_ImpExl2nexo.Models.ModelsAsortymenty
{
    /// <summary>
    /// Import options of the product import, kept in the application Settings between sessions.
    /// PropertyMappingAsortymenty writes them to the settings, DajParametry reads them back.
    /// </summary>
    public class ParametryClassAsortymenty
    {
        /// <summary>
        /// The three search switches are stored side by side; this class reads them as they are and
        /// enforces no rule that only one is on.
        /// </summary>
        public Boolean WyszukajPoSymbolu { get; set; }
        public Boolean WyszykujPoPodstawowymKodzieKreskowym { get; set; }
        public Boolean WyszykujPoKodzieKreskowym { get; set; }
        public Boolean AktualizacjaCechy { get; set; }
        public Boolean AktualizacjaZdjecia { get; set; }
        public Boolean AktualizacjaDostawcy { get; set; }
        public Boolean AktualizacjaUsunGrupyJpk { get; set; }
        public Boolean AktualizacjaUsunProducenta { get; set; }
        public Boolean AktualizacjaUsunOdbiorce { get; set; }
        public Boolean AktualizacjaKodyKreskowe { get; set; }
        public Boolean DodawanieCechy { get; set; }
        public Boolean DodawanieGrup { get; set; }
        public Boolean DodawajNowaJM { get; set; }
        public String SciezkaDoPliku { get; set; }

        /// <summary>
        /// Always returns an object. Three names differ from the settings store, as
        /// PropertyMappingAsortymenty writes them: AktualizacjaCechy, AktualizacjaZdjecia and
        /// AktualizacjaDostawcy are kept under AktualizacjaUsun..., WyszukajPoSymbolu under
        /// WyszykujPoSymbolu.
        /// </summary>
        public static ParametryClassAsortymenty DajParametry()
        {
            ParametryClassAsortymenty P = new ParametryClassAsortymenty();
            try
            {
                // The path is read first. If this read or any later one throws, the catch ends the
                // copying at that point: the properties already assigned keep their settings, and
                // the rest stay false, or null for the path.
                P.SciezkaDoPliku = i_ImpExl2Nexo.Properties.Settings.Default.SciezkaDoPliku;
                P.AktualizacjaCechy = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunCechy;
                P.AktualizacjaZdjecia = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunZdjecia;
                P.AktualizacjaDostawcy = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunDostawce;
                P.AktualizacjaUsunGrupyJpk = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunGrupyJpk;
                P.AktualizacjaUsunProducenta = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunProducenta;
                P.AktualizacjaUsunOdbiorce = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaUsunOdbiorce;
                P.AktualizacjaKodyKreskowe = i_ImpExl2Nexo.Properties.Settings.Default.AktualizacjaKodyKreskowe;
                P.DodawanieCechy = i_ImpExl2Nexo.Properties.Settings.Default.DodawanieCechy;
                P.DodawanieGrup = i_ImpExl2Nexo.Properties.Settings.Default.DodawanieGrup;
                P.DodawajNowaJM = i_ImpExl2Nexo.Properties.Settings.Default.DodawajNowaJM;
                P.WyszukajPoSymbolu = i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu;
                P.WyszykujPoPodstawowymKodzieKreskowym = i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoPodstawowymKodzieKreskowym;
                P.WyszykujPoKodzieKreskowym = i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoKodzieKreskowym;
            }
            catch { }

            // The object is returned even after a failed read, so a caller cannot tell a failed
            // read from settings that are simply all false.
            return P;
        }
    }
}
