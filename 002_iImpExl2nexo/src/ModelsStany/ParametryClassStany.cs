/*
 * Holds the stock import options and moves them to and from the application settings.
 * ZapiszParametry copies the fields into Settings.Default and saves them; DajParametry builds a
 * fresh instance from the same settings. Both swallow errors, so a failed read returns the fields
 * set before the failure, with the rest left false or null.
 */
using InsERT.Moria.ModelDanych;
using System.Windows;

namespace i_ImpExl2nexo.ModelsStany
{
    public class ParametryClassStany
    {
        /// <summary>
        /// ZapiszStan checks the search flags in the order symbol, barcode, name, and a later
        /// successful search overrides an earlier one.
        /// </summary>
        public bool WyszukajPoSymbolu { get; set; }
        /// <summary>
        /// Neither ZapiszParametry nor DajParametry saves or loads this flag.
        /// </summary>
        public bool AktualizacjaKodyKreskowe { get; set; }
        /// <summary>
        /// When on, rows whose assortment isn't found become one-off service lines; when off, they
        /// are counted as skipped.
        /// </summary>
        public bool NieZnalezioneDodawajJakoUj { get; set; }
        public bool WyszykujPoPodstawowymKodzieKreskowym { get; set; }
        public bool WyszukujPoNazwie { get; set; }
        public string SciezkaDoPliku { get; set; }
        public string ConnectionStringExcel { get; set; }

        public ParametryClassStany()
        {

        }

        public static void ZapiszParametry(ParametryClassStany PC)
        {
            try
            {
                i_ImpExl2Nexo.Properties.Settings.Default.SciezkaDoPliku = PC.SciezkaDoPliku;
                i_ImpExl2Nexo.Properties.Settings.Default.ConnectionStringExcel = PC.ConnectionStringExcel;
                i_ImpExl2Nexo.Properties.Settings.Default.NieZnalezioneDodawajJakoUj = PC.NieZnalezioneDodawajJakoUj;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu = PC.WyszukajPoSymbolu;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoNazwie = PC.WyszukujPoNazwie;
                i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoPodstawowymKodzieKreskowym = PC.WyszykujPoPodstawowymKodzieKreskowym;
                // Values set on Settings.Default last only for the running process until Save
                // writes them to the settings store.
                i_ImpExl2Nexo.Properties.Settings.Default.Save();
            }
            catch
            {

            }
        }

        public static ParametryClassStany DajParametry()
        {
            ParametryClassStany P = new ParametryClassStany();
            try
            {
                P.SciezkaDoPliku = i_ImpExl2Nexo.Properties.Settings.Default.SciezkaDoPliku;
                P.ConnectionStringExcel = i_ImpExl2Nexo.Properties.Settings.Default.ConnectionStringExcel;
                P.WyszukajPoSymbolu = i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu;
                P.WyszukujPoNazwie = i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoNazwie;
                P.NieZnalezioneDodawajJakoUj = i_ImpExl2Nexo.Properties.Settings.Default.NieZnalezioneDodawajJakoUj;
                P.WyszykujPoPodstawowymKodzieKreskowym = i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoPodstawowymKodzieKreskowym;
            }
            catch
            {
            }
            return P;
        }
    }
}
