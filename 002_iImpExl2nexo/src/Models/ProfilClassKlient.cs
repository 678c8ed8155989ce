/*
 * Records, for the client import, which spreadsheet column feeds each client field, and lets a
 * property editor offer those columns as choices. ProfilClassKlient bundles that mapping with the
 * import options from ParametryClassKlient and a dictionary of custom-field objects. Display
 * attributes give each mapped property its label, group and sort order. MyConverterKlient is
 * attached to the string fields and supplies the drop-down values. It takes them from
 * ListOfColumnsKlient, which reads the static ListaKolumn of PageSelectPropertyKlient_ViewModel,
 * so the choices offered are whatever column list that view model holds when the editor asks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace i_ImpExl2nexo.Models
{
    /// <summary>
    /// One complete import profile: the column-to-field mapping, the import options and the
    /// custom-field values, kept together.
    /// </summary>
    public class ProfilClassKlient
    {
        public PropertyClassKlient UstawieniaMapowania { get; set; }
        public ParametryClassKlient Parametry { get; set; }
        /// <summary>
        /// Each entry holds a PWObjectKlient whose Wartosc is picked through the same column
        /// drop-down. What the string keys mean is set by the code that fills the dictionary.
        /// </summary>
        public Dictionary<String, PWObjectKlient> SlownikPW { get; set; }
    }

    /// <summary>
    /// A string property here gets a column name when one is picked from the drop-down, not a
    /// client value. The Order numbers start a new range for each group (0 to 20, then the 100s,
    /// 200s, 300s and 1100s), so the groups keep their relative position.
    /// </summary>
    public class PropertyClassKlient
    {
        /// <summary>
        /// Order 0 puts the search criterion ahead of the PODSTAWOWE fields, which start at 1.
        /// </summary>
        [Display(Name = "Wyszukaj klienta po", GroupName = "WYSZUKIWANIE", Order = 0)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string WyszukiwaniePo { get; set; }

        [Display(Name = "Nazwa", GroupName = "PODSTAWOWE", Order = 1)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Nazwa { get; set; }

        [Display(Name = "Nazwa pełna", GroupName = "PODSTAWOWE", Order = 2)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NazwaPelna { get; set; }

        [Display(Name = "NIP", GroupName = "PODSTAWOWE", Order = 3)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NIP { get; set; }

        /// <summary>
        /// A nested object rather than one column name, so it carries no converter of its own. Its
        /// own properties carry the converter, and their Order values (305 to 312) are numbered
        /// separately inside AdresKlient.
        /// </summary>
        [Display(Name = "Adres", GroupName = "PODSTAWOWE", Order = 4)]
        public AdresKlient Adres { get; set; }

        [Display(Name = "Uwagi", GroupName = "PODSTAWOWE", Order = 5)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Uwagi { get; set; }

        [Display(Name = "Klient", GroupName = "PODSTAWOWE", Order = 6)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Klient { get; set; }

        [Display(Name = "Grupa", GroupName = "PODSTAWOWE", Order = 7)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Grupa { get; set; }

        [Display(Name = "Symbol", GroupName = "PODSTAWOWE", Order = 8)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Symbol { get; set; }

        [Display(Name = "REGON", GroupName = "PODSTAWOWE", Order = 9)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string REGON { get; set; }

        [Display(Name = "KRS", GroupName = "PODSTAWOWE", Order = 10)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string KRS { get; set; }

        [Display(Name = "Czynny podatnik VAT", GroupName = "PODSTAWOWE", Order = 11)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string CzynnyPodatnikVAT { get; set; }

        [Display(Name = "Metoda rozliczania VAT", GroupName = "PODSTAWOWE", Order = 12)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string MetodaRozliczaniaVAT { get; set; }

        [Display(Name = "VATIN", GroupName = "PODSTAWOWE", Order = 13)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string VATIN { get; set; }

        [Display(Name = "Procedura sprzedaży JPK1", GroupName = "PODSTAWOWE", Order = 14)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string ProceduraSprzedazyJPK1 { get; set; }

        [Display(Name = "Procedura sprzedaży JPK2", GroupName = "PODSTAWOWE", Order = 15)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string ProceduraSprzedazyJPK2 { get; set; }

        [Display(Name = "Procedura sprzedaży JPK3", GroupName = "PODSTAWOWE", Order = 16)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string ProceduraSprzedazyJPK3 { get; set; }

        [Display(Name = "Procedura sprzedaży JPK4", GroupName = "PODSTAWOWE", Order = 17)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string ProceduraSprzedazyJPK4 { get; set; }

        [Display(Name = "Procedura sprzedaży JPK5", GroupName = "PODSTAWOWE", Order = 18)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string ProceduraSprzedazyJPK5 { get; set; }

        [Display(Name = "Procedura zakupu JPK1", GroupName = "PODSTAWOWE", Order = 19)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string ProceduraZakupuJPK1 { get; set; }

        [Display(Name = "Procedura zakupu JPK2", GroupName = "PODSTAWOWE", Order = 20)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string ProceduraZakupuJPK2 { get; set; }

        //Rachunki

        [Display(Name = "Numer", GroupName = "Rachunki", Order = 100)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Numer { get; set; }

        [Display(Name = "Nazwa rachunku", GroupName = "Rachunki", Order = 101)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NazwaRachunku { get; set; }

        //Kontakty
        [Display(Name = "Adresy dodatkowe", GroupName = "Kontakty", Order = 200)]
        public AdresyDodatkoweKlient AdresyDodatkowe { get; set; }

        /// <summary>
        /// Like AdresyDodatkowe just above, this is a nested object without a converter;
        /// KontaktyKlient's own properties do the column mapping.
        /// </summary>
        [Display(Name = "Kontakty", GroupName = "Kontakty", Order = 201)]
        public KontaktyKlient Kontakty { get; set; }

        //Opis
        [Display(Name = "Cecha 1", GroupName = "Opis", Order = 300)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Cecha1 { get; set; }

        [Display(Name = "Cecha 2", GroupName = "Opis", Order = 301)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Cecha2 { get; set; }

        [Display(Name = "Cecha 3", GroupName = "Opis", Order = 302)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Cecha3 { get; set; }

        [Display(Name = "Cecha 4", GroupName = "Opis", Order = 303)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Cecha4 { get; set; }

        [Display(Name = "Cecha 5", GroupName = "Opis", Order = 304)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Cecha5 { get; set; }

        [Display(Name = "Zdjecie 1", GroupName = "Opis", Order = 305)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Zdjecie1 { get; set; }

        [Display(Name = "Zdjecie 2", GroupName = "Opis", Order = 306)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Zdjecie2 { get; set; }

        [Display(Name = "Zdjecie 3", GroupName = "Opis", Order = 306)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Zdjecie3 { get; set; }

        [Display(Name = "Zdjecie 4", GroupName = "Opis", Order = 307)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Zdjecie4 { get; set; }

        [Display(Name = "Zdjęcie 5", GroupName = "Opis", Order = 308)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Zdjecie5 { get; set; }

        //PW
        [Display(Name = "Pole własne 1", GroupName = "POLA WŁASNE", Order = 1100)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PoleWlasne1 { get; set; }

        [Display(Name = "Pole własne 2", GroupName = "POLA WŁASNE", Order = 1101)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PoleWlasne2 { get; set; }

        [Display(Name = "Pole własne 3", GroupName = "POLA WŁASNE", Order = 1102)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PoleWlasne3 { get; set; }

        [Display(Name = "Pole własne 4", GroupName = "POLA WŁASNE", Order = 1104)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PoleWlasne4 { get; set; }

        [Display(Name = "Pole własne 5", GroupName = "POLA WŁASNE", Order = 1105)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PoleWlasne5 { get; set; }

        [Display(Name = "Pole własne 6", GroupName = "POLA WŁASNE", Order = 1106)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PoleWlasne6 { get; set; }

        [Display(Name = "Pole własne 7", GroupName = "POLA WŁASNE", Order = 1107)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PoleWlasne7 { get; set; }

        [Display(Name = "Pole własne 8", GroupName = "POLA WŁASNE", Order = 1108)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PoleWlasne8 { get; set; }
    }

    /// <summary>
    /// Column mapping for a contact entry: the number or address, its kind, and whether it is the
    /// primary contact.
    /// </summary>
    public class KontaktyKlient
    {
        [Display(Name = "Numer lub adres", Order = 316)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NumerLubAdres { get; set; }

        [Display(Name = "Rodzaj", Order = 317)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Rodzaj { get; set; }

        [Display(Name = "Kontakt podstawowy", Order = 318)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string KontaktPodstawowy { get; set; }


        /// <summary>
        /// The default object.ToString would return the fully qualified type name. Returning an
        /// empty string means anything that shows this object as text shows nothing instead.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Column mapping for the parts of the main address, reached through PropertyClassKlient.Adres.
    /// </summary>
    public class AdresKlient
    {
        [Display(Name = "Ulica", Order = 305)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Ulica { get; set; }

        [Display(Name = "Nr domu", Order = 306)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NrDomu { get; set; }

        [Display(Name = "Nr lokalu", Order = 307)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NrLokalu { get; set; }

        [Display(Name = "Kod pocztowy", Order = 308)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string KodPocztowy { get; set; }

        [Display(Name = "Miasto", Order = 309)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Miasto { get; set; }

        [Display(Name = "Poczta", Order = 310)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Poczta { get; set; }

        [Display(Name = "Województwo", Order = 311)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Wojewodztwo { get; set; }

        [Display(Name = "Kraj", Order = 312)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Kraj { get; set; }

        /// <summary>
        /// Empty text for the same reason as KontaktyKlient.ToString.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Column mapping for an additional address, including its type and whether it is the primary
    /// one, reached through PropertyClassKlient.AdresyDodatkowe.
    /// </summary>
    public class AdresyDodatkoweKlient
    {
        [Display(Name = "Nazwa dodatkowa", Order = 305)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NazwaDodatkowa { get; set; }

        [Display(Name = "Ulica dodatkowa", Order = 306)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string UlicaDodatkowa { get; set; }

        [Display(Name = "Nr domu dodatkowy", Order = 307)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NrDomuDodatkowy { get; set; }

        [Display(Name = "Nr lokalu dodatkowy", Order = 308)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string NrLokaluDodatkowy { get; set; }

        [Display(Name = "Kod pocztowy dodatkowy", Order = 309)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string KodPocztowyDodatkowy { get; set; }

        [Display(Name = "Miejscowość dodatkowa", Order = 310)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string MiejscowoscDodatkowa { get; set; }

        [Display(Name = "Poczta Dodatkowa", Order = 311)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PocztaDodatkowa { get; set; }

        [Display(Name = "Województwo dodatkowe", Order = 312)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string WojewodztwoDodatkowe { get; set; }

        [Display(Name = "Państwo dodatkowe", Order = 313)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string PanstwoDodatkowe { get; set; }

        [Display(Name = "Typ adresu", Order = 314)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string TypAdresu { get; set; }

        [Display(Name = "Podstawowy", Order = 315)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Podstawowy { get; set; }



        /// <summary>
        /// Empty text, as in the other nested mapping classes.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Value type of ProfilClassKlient.SlownikPW: one column choice for each custom-field key.
    /// </summary>
    public class PWObjectKlient
    {
        [Display(Name = "Wartość PW", Order = 1)]
        [TypeConverter(typeof(MyConverterKlient))]
        public string Wartosc { get; set; }
    }

    /// <summary>
    /// Turns each string property it decorates into a pick list of the current column names. It
    /// overrides only the standard-value members and leaves conversion and exclusivity to the base
    /// TypeConverter.
    /// </summary>
    public class MyConverterKlient : TypeConverter
    {
        // Sets the ComboBox 
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The base class reports no standard values, so without this override
            // GetStandardValues would not be used for the drop-down.
            return true;
        }

        // Sets the ComboBox IDs which are taken from List Of Columns
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Any exception while reading the column list is swallowed, and the method falls back
            // to the base converter's answer.
            try
            {
                // A new ListOfColumnsKlient is built on every call, so each request reads
                // ListaKolumn afresh and reflects the columns held at that moment.
                ListOfColumnsKlient l = new ListOfColumnsKlient();
                // The cast result is replaced on the next line, so the list never depends on which
                // object the editor is showing. Every decorated property, at any nesting level,
                // gets the same column names.
                var obj = context.Instance as ListOfColumnsKlient;
                obj = l;

                // obj is the freshly built ListOfColumnsKlient here, so this branch runs whenever
                // the constructor did not throw.
                if (obj != null)
                {
                    return new StandardValuesCollection(obj.Names);
                }
            }
            catch { }
            // Reached only when building the column list threw; the base converter's answer is
            // returned instead.
            return base.GetStandardValues(context);
        }
    }

    /// <summary>
    /// Thin holder that exposes the view model's column list as Names for MyConverterKlient.
    /// </summary>
    public class ListOfColumnsKlient
    {
        private List<string> myNames;

        public ListOfColumnsKlient()
        {
            // Reads the static list once, at construction; the field keeps whatever reference
            // ListaKolumn returned then.
            this.myNames = i_ImpExl2nexo.ViewModels.PageSelectPropertyKlient_ViewModel.ListaKolumn;
        }

        /// <summary>
        /// Browsable(false) hides Names if an instance is ever shown in a property editor.
        /// </summary>
        [Browsable(false)]
        public List<string> Names { get { return myNames; } }
    }
}
