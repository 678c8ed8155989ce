/*
 * Describes the column mapping for the product import. Each string property holds the name of one
 * sheet column, picked from a dropdown, and nested classes group the columns for units of measure,
 * suppliers, the producer and the recipient. MyConverterAsortymenty fills every dropdown by
 * building a ListOfColumnsAsortymenty, which reads the static ListaKolumn of
 * PageSelectPropertyAsortymenty_ViewModel, so the choices follow whatever that list holds at the
 * moment. Display gives each field its label, group and sort position. CennikObject and PWObject
 * follow the same pattern for price lists and advanced custom fields.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace i_ImpExl2nexo.Models.ModelsAsortymenty
{
    /// <summary>
    /// Each string property holds the name of the sheet column mapped to that product field. The
    /// property names are the column names ZapiszKartoteke reads, so renaming one breaks the import.
    /// Nested objects have no converter: their own fields are mapped one by one.
    /// </summary>
    public class PropertyClassAsortymenty
    {
        /// <summary>
        /// Order 0 puts this field ahead of all the others. It uses the same converter as the data
        /// fields, so it offers the same list of sheet columns.
        /// </summary>
        [Display(Name = "Wyszukaj asortyment po", GroupName = "WYSZUKIWANIE", Order = 0)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string WyszukiwaniePo { get; set; }

        //Podstawowe
        [Display(Name = "Symbol", GroupName = "PODSTAWOWE", Order = 1)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Symbol { get; set; }

        /// <summary>
        /// Orders in PODSTAWOWE run from 1 to 10, and each later group starts at a multiple of 100
        /// (VAT 100, CENY 200, STANY 300, up to POLA WŁASNE at 1100). The gaps leave room to add a
        /// field to one group without renumbering the next.
        /// </summary>
        [Display(Name = "Rodzaj", GroupName = "PODSTAWOWE", Order = 2)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Rodzaj { get; set; }

        [Display(Name = "Nazwa", GroupName = "PODSTAWOWE", Order = 3)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Nazwa { get; set; }

        [Display(Name = "Opis", GroupName = "PODSTAWOWE", Order = 4)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Opis { get; set; }

        [Display(Name = "PKWiU", GroupName = "PODSTAWOWE", Order = 5)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PKWiU { get; set; }

        [Display(Name = "Kod CN", GroupName = "PODSTAWOWE", Order = 6)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string KodCN { get; set; }

        [Display(Name = "Pełna charakterystyka", GroupName = "PODSTAWOWE", Order = 7)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PelnaCharakterystyka { get; set; }

        [Display(Name = "Strona WWW", GroupName = "PODSTAWOWE", Order = 8)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string StronaWWW { get; set; }

        [Display(Name = "Uwagi", GroupName = "PODSTAWOWE", Order = 9)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Uwagi { get; set; }

        /// <summary>
        /// There is one column for the product group, whereas the JPK groups below get five
        /// separate slots.
        /// </summary>
        [Display(Name = "Grupa asortymentu", GroupName = "PODSTAWOWE", Order = 10)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string GrupaAsortymentu { get; set; }

        //VAT i JPK
        [Display(Name = "Podzielona płatność", GroupName = "VAT", Order = 100)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PodzielonaPlatnosc { get; set; }

        /// <summary>
        /// The label reads "Podlega VAT marża" but the property is TowarPodlegaObrotowiVAT. Search
        /// the import code by the property name, because the column is read under that name and not
        /// under the label.
        /// </summary>
        [Display(Name = "Podlega VAT marża", GroupName = "VAT", Order = 101)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string TowarPodlegaObrotowiVAT { get; set; }

        [Display(Name = "Stawka VAT sprzedaży", GroupName = "VAT", Order = 102)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string StawkaVatSprzedazy { get; set; }

        [Display(Name = "Stawka VAT zakupu", GroupName = "VAT", Order = 103)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string StawkaVatZakupu { get; set; }

        /// <summary>
        /// GrupaJPK1 to GrupaJPK5 are five independent columns with orders 104 to 108; a product
        /// with fewer GTU groups simply leaves the later slots unmapped.
        /// </summary>
        [Display(Name = "Grupa JPK (GTU) 1", GroupName = "VAT", Order = 104)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string GrupaJPK1 { get; set; }

        [Display(Name = "Grupa JPK (GTU) 2", GroupName = "VAT", Order = 105)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string GrupaJPK2 { get; set; }

        [Display(Name = "Grupa JPK (GTU) 3", GroupName = "VAT", Order = 106)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string GrupaJPK3 { get; set; }

        [Display(Name = "Grupa JPK (GTU) 4", GroupName = "VAT", Order = 107)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string GrupaJPK4 { get; set; }

        [Display(Name = "Grupa JPK (GTU) 5", GroupName = "VAT", Order = 108)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string GrupaJPK5 { get; set; }

        //Cena ewidencyjna
        [Display(Name = "Cena ewidencyjna", GroupName = "CENY", Order = 200)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string CenaEwidencyjna { get; set; }

        /// <summary>
        /// The currency column sits next to CenaEwidencyjna (orders 200 and 201), so the two can be
        /// mapped as a pair.
        /// </summary>
        [Display(Name = "Waluta ceny ewidencyjnej", GroupName = "CENY", Order = 201)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string WalutaEwidencyjna { get; set; }

        //Stany
        [Display(Name = "Ilość minimalna", GroupName = "STANY", Order = 300)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string IloscMinimalna { get; set; }

        /// <summary>
        /// Both stock levels are mapped as column names like every other field here; turning the
        /// cell text into a number is left to the code that reads the sheet.
        /// </summary>
        [Display(Name = "Ilość optymalna", GroupName = "STANY", Order = 301)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string IloscOptymalna { get; set; }

        //Cechy
        [Display(Name = "Cecha 1", GroupName = "CECHY", Order = 400)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Cecha_1 { get; set; }

        /// <summary>
        /// Cecha_1 to Cecha_5 are five columns with orders 400 to 404, in step with the number in
        /// each name.
        /// </summary>
        [Display(Name = "Cecha 2", GroupName = "CECHY", Order = 401)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Cecha_2 { get; set; }

        [Display(Name = "Cecha 3", GroupName = "CECHY", Order = 402)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Cecha_3 { get; set; }

        [Display(Name = "Cecha 4", GroupName = "CECHY", Order = 403)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Cecha_4 { get; set; }

        [Display(Name = "Cecha 5", GroupName = "CECHY", Order = 404)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Cecha_5 { get; set; }

        //Zdjęcia
        [Display(Name = "Zdjęcie 1", GroupName = "ZDJĘCIA", Order = 500)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Zdjecie1 { get; set; }

        /// <summary>
        /// The photo fields are spelled Zdjecie1 to Zdjecie5 without the underscore used in Cecha_1
        /// to Cecha_5. Each spelling is the key the import reads, so the two patterns must not be
        /// made uniform.
        /// </summary>
        [Display(Name = "Zdjęcie 2", GroupName = "ZDJĘCIA", Order = 501)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Zdjecie2 { get; set; }

        [Display(Name = "Zdjęcie 3", GroupName = "ZDJĘCIA", Order = 502)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Zdjecie3 { get; set; }

        [Display(Name = "Zdjęcie 4", GroupName = "ZDJĘCIA", Order = 503)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Zdjecie4 { get; set; }

        [Display(Name = "Zdjęcie 5", GroupName = "ZDJĘCIA", Order = 504)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Zdjecie5 { get; set; }

        //Flagi
        [Display(Name = "Do sprzedaży mobilnej", GroupName = "FLAGI", Order = 600)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DoSprzedazyMobilnej { get; set; }

        /// <summary>
        /// The four flag fields take columns like any other string field; the converter does not
        /// limit them to yes/no values.
        /// </summary>
        [Display(Name = "Do sklepu internetowego", GroupName = "FLAGI", Order = 601)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DoSklepuInternetowego { get; set; }

        [Display(Name = "Do serwisu aukcyjnego", GroupName = "FLAGI", Order = 602)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DoSerwisuAukyjnego { get; set; }

        [Display(Name = "Wyświetlaj komunikat", GroupName = "FLAGI", Order = 603)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string WyswietlajKomunikat { get; set; }

        //Jednostki miary
        [Display(Name = "Podstawowa jednostka miary", GroupName = "JEDNOSTKI MIARY", Order = 700)]
        public PodstawowaJM PodstawowaJednostka { get; set; }

        /// <summary>
        /// Only one extra unit of measure can be mapped. Its fields live in DodatkowaJM and are
        /// chosen one by one, because the nested object itself has no converter.
        /// </summary>
        [Display(Name = "Dodatkowa jednostka miary", GroupName = "JEDNOSTKI MIARY", Order = 701)]
        public DodatkowaJM DodatkowaJednostka { get; set; }

        //Dostawcy, producent, odbiorca
        [Display(Name = "Dostawca podstawowy", GroupName = "DOSTAWCY", Order = 800)]
        public DostawcaPodstawowyClass DostawcaPodstawowy { get; set; }

        /// <summary>
        /// Beside the primary supplier, exactly one more supplier, one producer and one recipient
        /// can be mapped, each through its own nested class with the same six fields.
        /// </summary>
        [Display(Name = "Dostawca", GroupName = "DOSTAWCY", Order = 801)]
        public DostawcaClass Dostawca { get; set; }

        [Display(Name = "Producent", GroupName = "DOSTAWCY", Order = 802)]
        public ProducentClass Producent { get; set; }

        [Display(Name = "Odbiorca", GroupName = "DOSTAWCY", Order = 803)]
        public OdbiorcaClass Odbiorca { get; set; }

        //PW
        [Display(Name = "Pole własne 1", GroupName = "POLA WŁASNE", Order = 1100)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PoleWlasne1 { get; set; }

        /// <summary>
        /// PoleWlasne1 to PoleWlasne8 map the eight plain custom fields, with orders 1100 to 1107
        /// following the number in each name.
        /// </summary>
        [Display(Name = "Pole własne 2", GroupName = "POLA WŁASNE", Order = 1101)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PoleWlasne2 { get; set; }

        [Display(Name = "Pole własne 3", GroupName = "POLA WŁASNE", Order = 1102)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PoleWlasne3 { get; set; }

        [Display(Name = "Pole własne 4", GroupName = "POLA WŁASNE", Order = 1103)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PoleWlasne4 { get; set; }

        [Display(Name = "Pole własne 5", GroupName = "POLA WŁASNE", Order = 1104)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PoleWlasne5 { get; set; }

        [Display(Name = "Pole własne 6", GroupName = "POLA WŁASNE", Order = 1105)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PoleWlasne6 { get; set; }

        [Display(Name = "Pole własne 7", GroupName = "POLA WŁASNE", Order = 1106)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PoleWlasne7 { get; set; }

        [Display(Name = "Pole własne 8", GroupName = "POLA WŁASNE", Order = 1107)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PoleWlasne8 { get; set; }
    }

    /// <summary>
    /// Column mapping of the basic unit of measure and its barcodes. The property names are the column
    /// names ZapiszKartoteke reads, so every name is unique across the whole mapping.
    /// </summary>
    public class PodstawowaJM
    {
        /// <summary>
        /// The basic-unit orders run from 700 to 710 and the extra-unit orders from 720 to 731, so
        /// the two ranges never overlap.
        /// </summary>
        [Display(Name = "Podstawowy kod kreskowy", Order = 700)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PodstawowyKodKreskowy { get; set; }

        [Display(Name = "Dodatkowy kod kreskowy", Order = 701)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowyKodKreskowy { get; set; }

        /// <summary>
        /// Only the symbol and name carry the PodstawowaJM prefix here, while DodatkowaJM prefixes
        /// every field. For example, NazwaDlaUF and DodatkowaJMNazwaDlaUF share the label "Nazwa
        /// dla urządzeń fiskalnych" but stay distinct names.
        /// </summary>
        [Display(Name = "Symbol jednostki", Order = 702)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PodstawowaJMSymbol { get; set; }

        [Display(Name = "Nazwa jednostki", Order = 703)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PodstawowaJMNazwa { get; set; }

        [Display(Name = "Nazwa dla urządzeń fiskalnych", Order = 704)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string NazwaDlaUF { get; set; }

        [Display(Name = "Typ jednostki", Order = 705)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string TypJM { get; set; }

        /// <summary>
        /// The labels state the unit each column is expected in: m3 for volume, kg for mass, and m
        /// for height, width and length.
        /// </summary>
        [Display(Name = "Objętość towaru [m3]", Order = 706)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string ObjętośćTowaruWm3 { get; set; }

        [Display(Name = "Masa towaru [kg]", Order = 707)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string MasaTowaruWkg { get; set; }

        [Display(Name = "Wysokość [m]", Order = 708)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string WysokoscWm { get; set; }

        [Display(Name = "Szerokość [m]", Order = 709)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SzerokoscWm { get; set; }

        [Display(Name = "Długość [m]", Order = 710)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DlugoscWm { get; set; }

        /// <summary>
        /// An empty string replaces the default type name wherever this object is turned into text.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Column mapping of one extra unit of measure, converted to the basic unit by DodatkowaJMPrzelicznik.
    /// </summary>
    public class DodatkowaJM
    {
        [Display(Name = "Podstawowy kod kreskowy", Order = 720)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMPodstawowyKodKreskowy { get; set; }

        [Display(Name = "Dodatkowy kod kreskowy", Order = 721)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMDodatkowyKodKreskowy { get; set; }

        /// <summary>
        /// The conversion factor to the basic unit is one more column name; no number is parsed or
        /// checked in this class.
        /// </summary>
        [Display(Name = "Przelicznik", Order = 722)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMPrzelicznik { get; set; }

        [Display(Name = "Symbol jednostki", Order = 723)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMSymbol { get; set; }

        [Display(Name = "Nazwa jednostki", Order = 724)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMNazwa { get; set; }

        [Display(Name = "Nazwa dla urządzeń fiskalnych", Order = 725)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMNazwaDlaUF { get; set; }

        [Display(Name = "Typ jednostki", Order = 726)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMTypJM { get; set; }

        [Display(Name = "Objętość towaru [m3]", Order = 727)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMObjętośćTowaruWm3 { get; set; }

        [Display(Name = "Masa towaru [kg]", Order = 728)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMMasaTowaruWkg { get; set; }

        [Display(Name = "Wysokość [m]", Order = 729)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMWysokoscWm { get; set; }

        [Display(Name = "Szerokość [m]", Order = 730)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMSzerokoscWm { get; set; }

        [Display(Name = "Długość [m]", Order = 731)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DodatkowaJMDlugoscWm { get; set; }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Column mapping of the primary supplier: the contractor is found by symbol, name, NIP or Id.
    /// </summary>
    public class DostawcaPodstawowyClass
    {
        /// <summary>
        /// Every field here ends in DostawcyPodstawowego, just as the other three contractor
        /// classes end their fields in Dostawcy, Producenta and Odbiorcy. That keeps the six
        /// repeated labels, such as "Uwagi", apart from each other and from the top-level Uwagi.
        /// </summary>
        [Display(Name = "Dostawca podstawowy", Order = 800)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DostawcaPodstawowy { get; set; }

        [Display(Name = "Symbol u dostawcy", Order = 801)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SymbolUDostawcaPodstawowego { get; set; }

        /// <summary>
        /// The delivery time and the declared price are mapped as text columns; their currency has
        /// a column of its own just below.
        /// </summary>
        [Display(Name = "Średni czas dostawy", Order = 802)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SredniCzasDostawyDostawcyPodstawowego { get; set; }

        [Display(Name = "Deklarowana cena", Order = 803)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DeklarowanaCenaDostawcyPodstawowego { get; set; }

        [Display(Name = "Waluta ceny deklarowanej", Order = 804)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string WalutaCenyDeklarowanejDostawcyPodstawowego { get; set; }

        [Display(Name = "Uwagi", Order = 805)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string UwagiDostawcyPodstawowego { get; set; }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Same six fields as DostawcaPodstawowyClass for the second supplier, with orders 810 to 815.
    /// </summary>
    public class DostawcaClass
    {
        [Display(Name = "Dostawca", Order = 810)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Dostawca { get; set; }

        [Display(Name = "Symbol u dostawcy", Order = 811)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SymbolUDostawcy { get; set; }

        [Display(Name = "Średni czas dostawy", Order = 812)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SredniCzasDostawyDostawcy { get; set; }

        [Display(Name = "Deklarowana cena", Order = 813)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DeklarowanaCenaDostawcy { get; set; }

        [Display(Name = "Waluta ceny deklarowanej", Order = 814)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string WalutaCenyDeklarowanejDostawcy { get; set; }

        [Display(Name = "Uwagi", Order = 815)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string UwagiDostawcy { get; set; }

        /// <summary>
        /// Returns an empty string for the same reason as the other nested classes.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Same six fields again for the producer, with orders 820 to 825.
    /// </summary>
    public class ProducentClass
    {
        [Display(Name = "Producent", Order = 820)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Producent { get; set; }

        [Display(Name = "Symbol u producenta", Order = 821)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SymbolUProducenta { get; set; }

        [Display(Name = "Średni czas dostawy", Order = 822)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SredniCzasDostawyProducenta { get; set; }

        [Display(Name = "Deklarowana cena", Order = 823)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DeklarowanaCenaProducenta { get; set; }

        [Display(Name = "Waluta ceny deklarowanej", Order = 824)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string WalutaCenyDeklarowanejProducenta { get; set; }

        [Display(Name = "Uwagi", Order = 825)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string UwagiProducenta { get; set; }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Same six fields again for the recipient, with orders 830 to 835.
    /// </summary>
    public class OdbiorcaClass
    {
        [Display(Name = "Odbiorca", Order = 830)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Odbiorca { get; set; }

        [Display(Name = "Symbol u odbiorcy", Order = 831)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SymbolUOdbiorcy { get; set; }

        [Display(Name = "Średni czas dostawy", Order = 832)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string SredniCzasDostawyOdbiorcy { get; set; }

        [Display(Name = "Deklarowana cena", Order = 833)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string DeklarowanaCenaOdbiorcy { get; set; }

        [Display(Name = "Waluta ceny deklarowanej", Order = 834)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string WalutaCenyDeklarowanejOdbiorcy { get; set; }

        [Display(Name = "Uwagi", Order = 835)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string UwagiOdbiorcy { get; set; }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Column mapping of one price list. Kept in SlownikCennikow under the list's title with spaces
    /// turned into underscores; column P of list K is read as K_P.
    /// </summary>
    public class CennikObject
    {
        /// <summary>
        /// For a price list titled "Cena detaliczna" the mapping is stored under "Cena_detaliczna",
        /// and its net-price column is read as "Cena_detaliczna_CenaNetto".
        /// </summary>
        [Display(Name = "Waluta", Order = 1)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Waluta { get; set; }

        /// <summary>
        /// Calculation basis, cost, profit, markup, margin, net, gross and discount are each
        /// separate optional columns; this class sets no rule about which of them takes priority.
        /// </summary>
        [Display(Name = "Podstawa kalkulacji", Order = 2)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string PodstawaKalkulacji { get; set; }

        [Display(Name = "Koszt", Order = 3)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Koszt { get; set; }

        [Display(Name = "Zysk", Order = 4)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Zysk { get; set; }

        [Display(Name = "Narzut", Order = 5)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Narzut { get; set; }

        [Display(Name = "Marża", Order = 6)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Marza { get; set; }

        [Display(Name = "Cena netto", Order = 7)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string CenaNetto { get; set; }

        [Display(Name = "Cena brutto", Order = 8)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string CenaBrutto { get; set; }

        [Display(Name = "Rabat", Order = 9)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Rabat { get; set; }
    }

    /// <summary>
    /// Mapping for the value of one advanced custom field. Instances are stored in
    /// PageSelectPropertyAsortymenty_ViewModel.SlownikPW.
    /// </summary>
    public class PWObject
    {
        /// <summary>
        /// A single field holds the column that supplies the value of one advanced custom field.
        /// </summary>
        [Display(Name = "Wartość PW", Order = 1)]
        [TypeConverter(typeof(MyConverterAsortymenty))]
        public string Wartosc { get; set; }
    }
    /// <summary>
    /// Serves as the converter for every string field. It offers the sheet's column names but does
    /// not override GetStandardValuesExclusive, so the list is not exclusive and a name can also be
    /// typed by hand.
    /// </summary>
    public class MyConverterAsortymenty : TypeConverter
    {
        /// <summary>
        /// Returning true makes an editor ask GetStandardValues for the dropdown contents.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// A new ListOfColumnsAsortymenty per call, so the list shows the columns of the sheet
        /// loaded last.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Any exception while building the list ends in the base call, which returns no list,
            // so the field still works as plain text.
            try
            {
                ListOfColumnsAsortymenty l = new ListOfColumnsAsortymenty();

                // A null list falls through to the base call, but an empty, non-null list gives an
                // empty dropdown.
                if (l.Names != null)
                {
                    return new StandardValuesCollection(l.Names);
                }
            }
            catch { }
            return base.GetStandardValues(context);
        }
    }

    /// <summary>
    /// Exposes the static column list of PageSelectPropertyAsortymenty_ViewModel as the source for
    /// the dropdowns.
    /// </summary>
    public class ListOfColumnsAsortymenty
    {
        /// <summary>
        /// This field holds whatever ListaKolumn returned when the instance was built.
        /// </summary>
        private List<string> myNames;

        public ListOfColumnsAsortymenty()
        {
            // ListaKolumn is static, so every mapping object and every dropdown draws on the same
            // list.
            this.myNames = i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty.PageSelectPropertyAsortymenty_ViewModel.ListaKolumn;
        }

        /// <summary>
        /// Browsable(false) keeps this helper property out of property browsers.
        /// </summary>
        [Browsable(false)]
        public List<string> Names { get { return myNames; } }
    }
}
