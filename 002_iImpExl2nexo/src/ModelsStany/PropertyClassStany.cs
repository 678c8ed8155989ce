/*
 * Describes which Excel column feeds each import field, for an editor that reads DisplayAttribute
 * and TypeConverter. Each property of PropertyClassStany holds a chosen column name with a label,
 * group and order. MyConverter offers the column names of
 * PageSelectPropertyStany_ViewModel.ListaKolumn as a drop-down through ListOfColumns. The property
 * names equal the column names ZapiszStan reads from the table.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Controls;
using i_ImpExl2nexo.ViewModelsStany;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using NexoHelperClass.Core;

namespace i_ImpExl2nexo.ModelsStany
{
    public class PropertyClassStany

    {
        /// <summary>
        /// ZapiszStan matches this column's value as a symbol, a basic barcode or a name, according
        /// to the search flags.
        /// </summary>
        [Display(Name = "Wyszukaj asortyment po", GroupName = "WYSZUKIWANIE", Order = 0)]
        [TypeConverter(typeof(MyConverter))]
        public string WyszukiwaniePo { get; set; }

        [Display(Name = "Magazyn", GroupName = "PODSTAWOWE", Order = 2)]
        [TypeConverter(typeof(MyConverter))]
        public string Magazyn { get; set; }


        [Display(Name = "Symbol", GroupName = "PODSTAWOWE", Order = 1)]
        [TypeConverter(typeof(MyConverter))]
        public string Symbol { get; set; }



        [Display(Name = "Nazwa", GroupName = "PODSTAWOWE", Order = 2)]
        [TypeConverter(typeof(MyConverter))]
        public string Nazwa { get; set; }

        [Display(Name = "Kod kreskowy", GroupName = "PODSTAWOWE", Order = 2)]
        [TypeConverter(typeof(MyConverter))]
        public string KodKreskowy { get; set; }

        /// <summary>
        /// The import converts this column to decimal per row; an empty or unreadable cell gives
        /// quantity zero.
        /// </summary>
        [Display(Name = "Stan", GroupName = "PODSTAWOWE", Order = 4)]
        [TypeConverter(typeof(MyConverter))]
        public string Stan { get; set; }

        [Display(Name = "J.m", GroupName = "PODSTAWOWE", Order = 5)]
        [TypeConverter(typeof(MyConverter))]
        public string JednostkaMiary { get; set; }

        /// <summary>
        /// A price of 0 or -1 makes the import use WartoscMagazynowa as the line value instead.
        /// </summary>
        [Display(Name = "Cena magazynowa", GroupName = "PODSTAWOWE", Order = 6)]
        [TypeConverter(typeof(MyConverter))]
        public string CenaMagazynowa { get; set; }

        [Display(Name = "Wartość magazynowa", GroupName = "PODSTAWOWE", Order = 7, Description = "Towar | Usługa | Opakowanie | Opłata | itp.")]
        [TypeConverter(typeof(MyConverter))]
        public string WartoscMagazynowa { get; set; }

        /// <summary>
        /// An empty code gives a plain line; any other value gives a line split by delivery code.
        /// </summary>
        [Display(Name = "Kod dostawy", GroupName = "PODSTAWOWE", Order = 8)]
        [TypeConverter(typeof(MyConverter))]
        public string KodDostawy { get; set; }

        [Display(Name = "Termin ważności", GroupName = "PODSTAWOWE", Order = 9)]
        [TypeConverter(typeof(MyConverter))]
        public string TerminWaznosci { get; set; }

        [Display(Name = "Opis dostawy", GroupName = "PODSTAWOWE", Order = 10)]
        [TypeConverter(typeof(MyConverter))]
        public string OpisDostawy { get; set; }

    }

    public class MyConverter : TypeConverter
    {
        /// <summary>
        /// Returning true makes the editor offer GetStandardValues as a list.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The values always come from a new ListOfColumns, because od is replaced by it right
        /// after the cast, so every property lists the same column names. Any exception falls back
        /// to the base result.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            try
            {
                ListOfColumns list = new ListOfColumns();
                ListOfColumns od = context.Instance as ListOfColumns;
                od = list;
                if (od != null)
                    return new TypeConverter.StandardValuesCollection(od.Names);
            }
            catch
            {
            }
            return base.GetStandardValues(context);
        }
    }

    public class ListOfColumns
    {
        List<string> myNames;

        /// <summary>
        /// Names returns the list object ListaKolumn held when this instance was made.
        /// </summary>
        public ListOfColumns()
        {
            myNames = PageSelectPropertyStany_ViewModel.ListaKolumn;
        }

        /// <summary>
        /// Browsable(false) keeps Names out of the property editor.
        /// </summary>
        [Browsable(false)]
        public List<string> Names
        {
            get { return myNames; }
        }
    }
}
