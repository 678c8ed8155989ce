/*
 * Holds the settlement import's settings and the column mapping that is edited in a property grid.
 * ParametryClassRozrachunki moves its values to and from the application's Settings.
 * ProfilClassRozrachunki pairs a mapping with its parameters. PropertyClassRozrachunki has one
 * string per settlement field, and MyConverter fills the drop-down for each one with the column
 * list held by the mapping page's view model, read through ListOfColumns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace i_ImpExl2nexo.Models.ModelsRozrachunki
{
    public class ParametryClassRozrachunki
    {
        /// <summary>
        /// These switches enable the counterparty lookups in ZapiszKartoteke; with all three false,
        /// no row can be imported.
        /// </summary>
        public bool WyszukajPoSymbolu { get; set; }
        public bool WyszukujPoNIP { get; set; }
        public bool WyszukujPoNazwie { get; set; }


        public string SciezkaDoPliku { get; set; }
        public string ConnectionStringExcel { get; set; }

        /// <summary>
        /// Writes only the file path and the Excel connection string. The three search switches are
        /// not written, so they keep whatever the settings already hold. Any exception, including
        /// one from Save, is swallowed.
        /// </summary>
        public static void ZapiszParametry(ParametryClassRozrachunki PC)
        {
            try
            {
                i_ImpExl2Nexo.Properties.Settings.Default.SciezkaDoPliku = PC.SciezkaDoPliku;
                i_ImpExl2Nexo.Properties.Settings.Default.ConnectionStringExcel = PC.ConnectionStringExcel;

                i_ImpExl2Nexo.Properties.Settings.Default.Save();
            }
            catch { }
        }
        /// <summary>
        /// Builds a fresh object from the settings. If reading fails part way, the properties read
        /// so far are kept and the rest stay null or false.
        /// </summary>
        public static ParametryClassRozrachunki DajParametry()
        {
            ParametryClassRozrachunki PC = new ParametryClassRozrachunki();
            try
            {
                PC.SciezkaDoPliku = i_ImpExl2Nexo.Properties.Settings.Default.SciezkaDoPliku;
                PC.ConnectionStringExcel = i_ImpExl2Nexo.Properties.Settings.Default.ConnectionStringExcel;
                
                PC.WyszukajPoSymbolu = i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu;
                PC.WyszukujPoNazwie = i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNazwie;
                PC.WyszukujPoNIP = i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNIP;
            }
            catch { }
            
            return PC;
        }
    }


    /// <summary>
    /// Pairs a column mapping with the parameters used alongside it.
    /// </summary>
    public class ProfilClassRozrachunki
    {
        public PropertyClassRozrachunki UstawieniaMapowania{ get; set; }
        public ParametryClassRozrachunki Parametry { get; set; }
    }


    /// <summary>
    /// Each property name matches a column name that ZapiszKartoteke reads from the DataRow.
    /// Display gives the grid label, the PODSTAWOWE group and the order 1–15, and MyConverter
    /// supplies the selectable values.
    /// </summary>
    public class PropertyClassRozrachunki
    {
        [Display(Name = "Rodzaj", GroupName = "PODSTAWOWE", Order = 1)]
        [TypeConverter(typeof(MyConverter))]
        public String Rodzaj { get; set; }

        [Display(Name = "Dokument", GroupName = "PODSTAWOWE", Order = 2)]
        [TypeConverter(typeof(MyConverter))]
        public String Dokument { get; set; }

        [Display(Name = "Data dokumentu", GroupName = "PODSTAWOWE", Order = 3)]
        [TypeConverter(typeof(MyConverter))]
        public String DataDokumentu { get; set; }

        [Display(Name = "Odsetki", GroupName = "PODSTAWOWE", Order = 4)]
        [TypeConverter(typeof(MyConverter))]
        public String Odsetki { get; set; }

        [Display(Name = "Termin pł.", GroupName = "PODSTAWOWE", Order = 5)]
        [TypeConverter(typeof(MyConverter))]
        public String TerminPl { get; set; }

        [Display(Name = "Data powstania", GroupName = "PODSTAWOWE", Order = 6)]
        [TypeConverter(typeof(MyConverter))]
        public String DataPowstania { get; set; }

        [Display(Name = "Podmiot", GroupName = "PODSTAWOWE", Order = 7)]
        [TypeConverter(typeof(MyConverter))]
        public String Podmiot { get; set; }

        [Display(Name = "Waluta", GroupName = "PODSTAWOWE", Order = 8)]
        [TypeConverter(typeof(MyConverter))]
        public String Waluta { get; set; }

        [Display(Name = "Kwota", GroupName = "PODSTAWOWE", Order = 9)]
        [TypeConverter(typeof(MyConverter))]
        public String Kwota { get; set; }

        [Display(Name = "Kwota VAT", GroupName = "PODSTAWOWE", Order = 10)]
        [TypeConverter(typeof(MyConverter))]
        public String KwotaVAT { get; set; }

        [Display(Name = "Tytułem", GroupName = "PODSTAWOWE", Order = 11)]
        [TypeConverter(typeof(MyConverter))]
        public String Tytulem { get; set; }

        [Display(Name = "MPP", GroupName = "PODSTAWOWE", Order = 12)]
        [TypeConverter(typeof(MyConverter))]
        public String MPP { get; set; }

        [Display(Name = "Domyślny sposób rozliczania", GroupName = "PODSTAWOWE", Order = 13)]
        [TypeConverter(typeof(MyConverter))]
        public String DomyslnySposobRozliczania { get; set; }


        [Display(Name = "Wrażliwy", GroupName = "PODSTAWOWE", Order = 14)]
        [TypeConverter(typeof(MyConverter))]
        public String Wrazliwy { get; set; }
        [Display(Name = "Ściągalność", GroupName = "PODSTAWOWE", Order = 15)]
        [TypeConverter(typeof(MyConverter))]
        public string Sciagalnosc { get; set; }

    }
    /// <summary>
    /// GetStandardValuesExclusive is not overridden, so the base returns false and the grid shows
    /// the list but still accepts typed text.
    /// </summary>
    public class MyConverter : System.ComponentModel.TypeConverter
    {
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// The edited instance from context is discarded: element is replaced by a new
        /// ListOfColumns, so every property gets the same column names. If building that list
        /// throws, the base result is returned.
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            try
            {
                ListOfColumns lc =new ListOfColumns();
                var element = context.Instance as ListOfColumns;
                element = lc;
                if (element != null)
                    return new StandardValuesCollection(element.Names);
            }
            catch { }
            return base.GetStandardValues(context);
        }

    }
    /// <summary>
    /// Wraps the view model's static ListaKolumn, read at construction. Browsable(false) hides
    /// Names from the property grid.
    /// </summary>
    public class ListOfColumns
    {

        public ListOfColumns()
        {
            myNames = i_ImpExl2nexo.ViewModels.ViewModelsRozrachunki.PageSelectPropertyRozrachunki_ViewModel.ListaKolumn;
        }
        List<string> myNames;
        [Browsable(false)]
        public List<string> Names
        {
            get { return myNames; }
        }
    }
}
