/*
 * Backs a wizard page that maps the column headers of an Excel sheet onto the fields of a client
 * import mapping (PropertyClassKlient). Both constructors read the headers through DlaExcel and
 * publish them via ListaKolumnExcel. That setter also copies them into the static ListaKolumn and
 * resets PropertyObject to an empty mapping. The profile constructor then puts the saved mapping
 * and parameters back, so its order of calls matters. AutoMapuj builds a mapping by matching
 * lowercased headers against fixed Polish labels, UsunMapuj clears it, UstawPW stores custom-field
 * settings from a dialog in the static SlownikPW, and Mapuj just runs the close callback. Because
 * ListaKolumn and SlownikPW are static, every instance shares the last loaded header list and the
 * last accepted custom-field dictionary.
 */
using DlaNexo_WPF.ViewModels.Commands;
using i_ImpExl2nexo.Models;
using Pomocne;
using i_ImpExl2nexo.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.ViewModels
{
    /// <summary>
    /// Exposes PropertyObject and the header list for binding and raises PropertyChanged when
    /// either is replaced, so bound views re-read them.
    /// </summary>
    public class PageSelectPropertyKlient_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set only by the profile constructor; when it is null, UstawMapowanie reads its
        /// key-column flags from the application settings instead.
        /// </summary>
        private ParametryClassKlient parametryKlienta;
        #region Fields

        /// <summary>
        /// Wizard that SetPageFinish adds the finish page to; it is also passed by ref to
        /// PageFinish together with RPG.
        /// </summary>
        private RadWizard WP;
        /// <summary>
        /// Property grid received from the constructor and handed on to PageFinish when the finish
        /// page is built.
        /// </summary>
        private RadPropertyGrid RPG;

        /// <summary>
        /// Backing field of PropertyObject; it is replaced as a whole, never edited in place by
        /// this class.
        /// </summary>
        private PropertyClassKlient propertyClass;
        #endregion Fields

        /// <summary>
        /// Builds the page for a fresh import from a sheet path; UstawCenniki is not created here,
        /// only in the profile constructor.
        /// </summary>
        public PageSelectPropertyKlient_ViewModel(string filepath, ref RadPropertyGrid rpg, Action close)
        {
            this.RPG = rpg;
            this.Close = close;
            Mapuj = new RelayCommand(SaveAndClose);
            AutoMapuj = new RelayCommand(AutoMapuj_Click);
            UsunMapuj = new RelayCommand(UsunMapuj_Click);
            UstawPW = new RelayCommand(UstawPW_Click);
            // Called last, so the mapping left on the page is the empty one that the
            // ListaKolumnExcel setter creates.
            ZaladujListeKolumn(filepath);
        }

        /// <summary>
        /// Builds the page from a saved profile: the columns come from the profile's sheet path,
        /// and the profile's saved mapping and parameters are restored.
        /// </summary>
        public PageSelectPropertyKlient_ViewModel(ProfilClassKlient PC, ref RadPropertyGrid rpg, Action close)
        {
            this.RPG = rpg;
            this.Close = close;
            Mapuj = new RelayCommand(SaveAndClose);
            AutoMapuj = new RelayCommand(AutoMapuj_Click);
            UsunMapuj = new RelayCommand(UsunMapuj_Click);
            UstawCenniki = new RelayCommand(UstawCenniki_Click);
            UstawPW = new RelayCommand(UstawPW_Click);
            // Must run before PropertyObject is assigned, because the ListaKolumnExcel setter
            // replaces PropertyObject with an empty mapping and would wipe out the saved one.
            this.ZaladujListeKolumn(PC.Parametry.SciezkaDoPliku);
            this.PropertyObject = PC.UstawieniaMapowania;
            // Keeps the profile parameters so that a later auto-mapping uses this profile's
            // key-column choice rather than the global settings.
            this.parametryKlienta = PC.Parametry;
        }

        /// <summary>
        /// Callback supplied by the creator of the page; SaveAndClose is its only caller here.
        /// </summary>
        private Action Close { get; set; }
        /// <summary>
        /// Current column-to-field mapping shown on the page; each set raises PropertyChanged, even
        /// when the same object is assigned again.
        /// </summary>
        public PropertyClassKlient PropertyObject
        {
            get
            {
                return propertyClass;
            }
            set
            {
                propertyClass = value;
                OnPropertyChanged("PropertyObject");
            }
        }

        private List<string> _listColumns;
        /// <summary>
        /// Header list of the loaded sheet; setting it also updates the static ListaKolumn and
        /// discards any current mapping, because the old column names may not exist in the new
        /// sheet.
        /// </summary>
        public List<string> ListaKolumnExcel
        {
            get
            {
                return _listColumns;
            }
            set
            {
                _listColumns = value;
                // Copies the reference into the static list that UstawMapowanie searches, so the
                // auto-mapping always works on the most recently loaded sheet of any instance.
                ListaKolumn = value;
                // The nested address, extra-address and contact objects are created up front so
                // that code setting members such as Adres.Ulica finds them non-null.
                PropertyClassKlient pc = new PropertyClassKlient
                {
                    Adres = new AdresKlient(),
                    AdresyDodatkowe = new AdresyDodatkoweKlient(),
                    Kontakty = new KontaktyKlient()
                };
                this.PropertyObject = pc;
                OnPropertyChanged("ListaKolumnExcel");
            }
        }
        private static List<string> _li;
        /// <summary>
        /// Static and shared by all instances, without change notification; it stays null until the
        /// first header list is set, and in that case UstawMapowanie's first query throws and its
        /// catch leaves the mapping unchanged.
        /// </summary>
        public static List<string> ListaKolumn
        {
            get
            {
                return _li;
            }
            set
            {
                _li = value;
            }
        }

        /// <summary>
        /// Custom-field settings shared by all instances; it is null until the custom-field dialog
        /// is first closed with a true result.
        /// </summary>
        public static Dictionary<string, PWObjectKlient> SlownikPW { get; set; }

        /// <summary>
        /// Finish page currently in the wizard, kept so SetPageFinish can remove it before adding a
        /// new one.
        /// </summary>
        public PageFinish Strona3 { get; set; }
        #region Commands
        /// <summary>
        /// Bound to SaveAndClose, which only invokes the close callback; the mapping itself stays
        /// in PropertyObject for whoever reads it.
        /// </summary>
        public ICommand Mapuj { get; set; }
        public ICommand AutoMapuj { get; set; }
        public ICommand UsunMapuj { get; set; }
        public ICommand UstawCenniki { get; set; }
        public ICommand UstawPW { get; set; }
        #endregion Commands

        #region Metody
        /// <summary>
        /// Załaduj listę kolumn z pliku Excel
        /// </summary>
        /// <param name="filepath"></param>
        private void ZaladujListeKolumn(string filepath)
        {
            // If the sheet yields no DataSet, the list holds only the empty entry, so PropertyObject
            // is an empty mapping and ListaKolumn drops the previous sheet's list.
            try
            {
                DlaExcel dlaExcel = new DlaExcel();
                // The connection string is derived from the file path, and the header read uses
                // that string rather than the path.
                string con = dlaExcel.GetConnectionString(filepath);
                DataSet DS = dlaExcel.CzytajKolumnyExcel(con);
                if (DS != null)
                {
                    // Only the first table of the returned DataSet supplies the headers; if the
                    // DataSet has no tables, this throws and the catch below rethrows it.
                    var dataTableColumns = DS.Tables[0].Columns;
                    // Index 0 is always an empty string and the headers follow it; headers
                    // "Symbol" and "Nazwa" give ["", "Symbol", "Nazwa"]. The empty entry never
                    // equals any label in UstawMapowanie, so it is never auto-mapped.
                    List<string> columns = new List<string>() { "" };
                    for (int i = 0; i < dataTableColumns.Count; i++)
                    {
                        columns.Add(dataTableColumns[i].ColumnName);
                    }
                    ListaKolumnExcel = columns;
                }
                else
                {
                    ListaKolumnExcel = new List<string>() { "" };
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message, so callers see neither
                // the original exception type nor its stack trace.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Ustaw stronę końcową kreatora
        /// </summary>
        /// <param name="obj"></param>
        private void SetPageFinish(object obj)
        {
            // Any failure, including a null wizard, is swallowed, and the wizard is left as it was
            // at the point of failure.
            try
            {
                if (Strona3 != null)
                {
                    // The old finish page is removed before the new one is added, so the wizard
                    // holds at most one page created by this method.
                    WP.WizardPages.Remove(Strona3);
                    // A new PageFinish is built on every call instead of reusing the old one, so
                    // it is constructed from the current RPG and WP.
                    Strona3 = new PageFinish(ref RPG, ref WP);
                    WP.WizardPages.Add(Strona3);
                }
                else
                {
                    Strona3 = new PageFinish(ref RPG, ref WP);
                    WP.WizardPages.Add(Strona3);
                }
            }
            catch { }
        }

        private void SaveAndClose(object obj)
        {
            try
            {
                // Exceptions from the callback are swallowed, and so is the NullReferenceException
                // raised if no callback was supplied.
                Close.Invoke();
            }
            catch { }
        }

        private void UstawCenniki_Click(object obj)
        {
            // The window is owned by the application's main window and shown modally, so this call
            // blocks until it closes.
            UstawCenniki ustawCenniki = new UstawCenniki();
            ustawCenniki.Owner = System.Windows.Application.Current.MainWindow;
            ustawCenniki.ShowDialog();
            if (ustawCenniki.DialogResult.HasValue)
            {
                bool dialogresult = ustawCenniki.DialogResult.Value;
            }
        }

        private void UstawPW_Click(object obj)
        {
            // Shown modally over the main window; the page reads the dialog's dictionary only
            // after it closes.
            i_ImpExl2nexo.Views.UstawZaawansowanePolaWlasneKlient ustawPW = new Views.UstawZaawansowanePolaWlasneKlient();
            ustawPW.Owner = System.Windows.Application.Current.MainWindow;
            ustawPW.ShowDialog();
            if (ustawPW.DialogResult.HasValue)
            { 
                // Only an explicit true result replaces the shared dictionary; cancelling or
                // closing leaves the previous SlownikPW, or null, in place.
                if(ustawPW.DialogResult.Value == true)
                {
                    SlownikPW = ustawPW.SlownikPW;
                }
            }
        }

        /// <summary>
        /// UstawMapowanie already catches its own exceptions, so this outer catch is a second guard
        /// and the command never throws.
        /// </summary>
        private void AutoMapuj_Click(object obj)
        {
            try
            {
                UstawMapowanie();
            }
            catch
            { }
        }

        /// <summary>
        /// Replaces the mapping with an empty one that still has its nested objects, dropping both
        /// auto-mapped and profile-restored assignments.
        /// </summary>
        private void UsunMapuj_Click(object obj)
        {
            try
            {
                PropertyClassKlient pc = new PropertyClassKlient
                {
                    Adres = new AdresKlient(),
                    AdresyDodatkowe = new AdresyDodatkoweKlient(),
                    Kontakty = new KontaktyKlient()
                };
                this.PropertyObject = pc;
            }
            catch
            { }
        }

        /// <summary>
        /// Builds a new mapping from the current ListaKolumn. Each header is lowercased and
        /// compared for exact equality with one or more fixed labels, and FirstOrDefault takes the
        /// earliest match in list order. Fields without a matching header keep the defaults of a
        /// new PropertyClassKlient. The new mapping replaces PropertyObject only at the end, so an
        /// exception midway leaves the previous mapping untouched.
        /// </summary>
        private void UstawMapowanie()
        {
            try
            {
                PropertyClassKlient pc = new PropertyClassKlient
                {
                    Adres = new AdresKlient(),
                    AdresyDodatkowe = new AdresyDodatkoweKlient(),
                    Kontakty = new KontaktyKlient()
                };
                // Picks the lookup column in priority order symbol, then nazwa, then NIP, using
                // the profile flags if present and the settings otherwise. Only the first enabled
                // flag is tried: if the symbol flag is on but the sheet has no "Symbol" column,
                // WyszukiwaniePo keeps its default and nazwa is never checked.
                if (parametryKlienta!= null ? parametryKlienta.WyszukajPoSymbolu : i_ImpExl2Nexo.Properties.Settings.Default.WyszykujPoSymbolu)
                {
                    // Each check runs the same query twice, once to test for a match and once to
                    // fetch it; the returned value is the header as written in the sheet, e.g.
                    // "SYMBOL", not the lowercase label.
                    if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
                    {
                        pc.WyszukiwaniePo = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
                    }
                }
                else if(parametryKlienta != null ? parametryKlienta.WyszukujPoNazwie : i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNazwie)
                {
                    if (ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault() != null)
                    {
                        pc.WyszukiwaniePo = ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault();
                    }
                }
                else if (parametryKlienta != null ? parametryKlienta.WyszukujPoNIP : i_ImpExl2Nexo.Properties.Settings.Default.WyszukujPoNIP)
                {
                    if (ListaKolumn.Where(x => x.ToLower() == "nip").FirstOrDefault() != null)
                    {
                        pc.WyszukiwaniePo = ListaKolumn.Where(x => x.ToLower() == "nip").FirstOrDefault();
                    }
                }

                #region Kluczowe pola
                // The key fields are filled whatever the lookup choice, so the column chosen above
                // can also be mapped to its own field, e.g. "NIP" to both WyszukiwaniePo and NIP.
                if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
                {
                    pc.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault() != null)
                {
                    pc.Nazwa = ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault();
                }
                // Both the accented and the unaccented spelling are accepted, so headers "Nazwa
                // Pełna" and "nazwa pelna" both map to NazwaPelna.
                if (ListaKolumn.Where(x => x.ToLower() == "nazwa pełna" || x.ToLower() == "nazwa pelna").FirstOrDefault() != null)
                {
                    pc.NazwaPelna = ListaKolumn.Where(x => x.ToLower() == "nazwa pełna" || x.ToLower() == "nazwa pelna").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "regon").FirstOrDefault() != null)
                {
                    pc.REGON = ListaKolumn.Where(x => x.ToLower() == "regon").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "krs").FirstOrDefault() != null)
                {
                    pc.KRS = ListaKolumn.Where(x => x.ToLower() == "krs").FirstOrDefault();
                }
                // Multi-word labels need the exact spacing: "Metoda rozliczania VAT" matches, but
                // "Metoda  rozliczania VAT" with a double space does not.
                if (ListaKolumn.Where(x => x.ToLower() == "metoda rozliczania vat").FirstOrDefault() != null)
                {
                    pc.MetodaRozliczaniaVAT = ListaKolumn.Where(x => x.ToLower() == "metoda rozliczania vat").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "czynny podatnik vat").FirstOrDefault() != null)
                {
                    pc.CzynnyPodatnikVAT = ListaKolumn.Where(x => x.ToLower() == "czynny podatnik vat").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "vatin").FirstOrDefault() != null)
                {
                    pc.VATIN = ListaKolumn.Where(x => x.ToLower() == "vatin").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "nip").FirstOrDefault() != null)
                {
                    pc.NIP = ListaKolumn.Where(x => x.ToLower() == "nip").FirstOrDefault();

                }
                if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
                {
                    pc.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "klient").FirstOrDefault() != null)
                {
                    pc.Klient = ListaKolumn.Where(x => x.ToLower() == "klient").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "grupa").FirstOrDefault() != null)
                {
                    pc.Grupa = ListaKolumn.Where(x => x.ToLower() == "grupa").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
                {
                    pc.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
                }
                // Each of the five sales procedure fields accepts the label with and without the
                // accented letter, followed directly by its digit with no space.
                if (ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk1" || x.ToLower() == "procedura sprzedaży jpk1").FirstOrDefault() != null)
                {
                    pc.ProceduraSprzedazyJPK1 = ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk1" || x.ToLower() == "procedura sprzedaży jpk1").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk2" || x.ToLower() == "procedura sprzedaży jpk2").FirstOrDefault() != null)
                {
                    pc.ProceduraSprzedazyJPK2 = ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk2" || x.ToLower() == "procedura sprzedaży jpk2").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk3" || x.ToLower() == "procedura sprzedaży jpk3").FirstOrDefault() != null)
                {
                    pc.ProceduraSprzedazyJPK3 = ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk3" || x.ToLower() == "procedura sprzedaży jpk3").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk4" || x.ToLower() == "procedura sprzedaży jpk4").FirstOrDefault() != null)
                {
                    pc.ProceduraSprzedazyJPK4 = ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk4" || x.ToLower() == "procedura sprzedaży jpk4").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk5" || x.ToLower() == "procedura sprzedaży jpk5").FirstOrDefault() != null)
                {
                    pc.ProceduraSprzedazyJPK5 = ListaKolumn.Where(x => x.ToLower() == "procedura sprzedazy jpk5" || x.ToLower() == "procedura sprzedaży jpk5").FirstOrDefault();
                }
                // The purchase procedure labels exist only in this single form, so "procedura
                // zakupu jpk 1" with a space is not matched.
                if (ListaKolumn.Where(x => x.ToLower() == "procedura zakupu jpk1").FirstOrDefault() != null)
                {
                    pc.ProceduraZakupuJPK1 = ListaKolumn.Where(x => x.ToLower() == "procedura zakupu jpk1").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "procedura zakupu jpk2").FirstOrDefault() != null)
                {
                    pc.ProceduraZakupuJPK2 = ListaKolumn.Where(x => x.ToLower() == "procedura zakupu jpk2").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault() != null)
                {
                    pc.Numer = ListaKolumn.Where(x => x.ToLower() == "numer").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "nazwa rachunku").FirstOrDefault() != null)
                {
                    pc.NazwaRachunku = ListaKolumn.Where(x => x.ToLower() == "nazwa rachunku").FirstOrDefault();
                }
                // Feature labels accept both "cecha 1" and "cecha1", so a header "Cecha1" maps to
                // Cecha1.
                if (ListaKolumn.Where(x => x.ToLower() == "cecha 1" || x.ToLower() == "cecha1").FirstOrDefault() != null)
                {
                    pc.Cecha1 = ListaKolumn.Where(x => x.ToLower() == "cecha 1" || x.ToLower() == "cecha1").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "cecha 2" || x.ToLower() == "cecha2").FirstOrDefault() != null)
                {
                    pc.Cecha2 = ListaKolumn.Where(x => x.ToLower() == "cecha 2" || x.ToLower() == "cecha2").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "cecha 3" || x.ToLower() == "cecha3").FirstOrDefault() != null)
                {
                    pc.Cecha3 = ListaKolumn.Where(x => x.ToLower() == "cecha 3" || x.ToLower() == "cecha3").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "cecha 4" || x.ToLower() == "cecha4").FirstOrDefault() != null)
                {
                    pc.Cecha4 = ListaKolumn.Where(x => x.ToLower() == "cecha 4" || x.ToLower() == "cecha4").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "cecha 5" || x.ToLower() == "cecha5").FirstOrDefault() != null)
                {
                    pc.Cecha5 = ListaKolumn.Where(x => x.ToLower() == "cecha 5" || x.ToLower() == "cecha5").FirstOrDefault();
                }

                // Four variants are accepted per picture field: with or without the accented
                // letter and with or without a space before the digit.
                if (ListaKolumn.Where(x => x.ToLower() == "zdjecie 1" || x.ToLower() == "zdjecie1" ||
                x.ToLower() == "zdjęcie 1" || x.ToLower() == "zdjęcie1").FirstOrDefault() != null)
                {
                    pc.Zdjecie1 = ListaKolumn.Where(x => x.ToLower() == "zdjecie 1" || x.ToLower() == "zdjecie1" ||
                    x.ToLower() == "zdjęcie 1" || x.ToLower() == "zdjęcie1").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "zdjecie 2" || x.ToLower() == "zdjecie2" ||
                    x.ToLower() == "zdjęcie 2" || x.ToLower() == "zdjęcie2").FirstOrDefault() != null)
                {
                    pc.Zdjecie2 = ListaKolumn.Where(x => x.ToLower() == "zdjecie 2" || x.ToLower() == "zdjecie2" ||
                    x.ToLower() == "zdjęcie 2" || x.ToLower() == "zdjęcie2").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "zdjecie 3" || x.ToLower() == "zdjecie3"
                    || x.ToLower() == "zdjęcie 3" || x.ToLower() == "zdjęcie3").FirstOrDefault() != null)
                {
                    pc.Zdjecie3 = ListaKolumn.Where(x => x.ToLower() == "zdjecie 3" || x.ToLower() == "zdjecie3" ||
                    x.ToLower() == "zdjęcie 3" || x.ToLower() == "zdjęcie3").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "zdjecie 4" || x.ToLower() == "zdjecie4"
                    || x.ToLower() == "zdjęcie 4" || x.ToLower() == "zdjęcie4").FirstOrDefault() != null)
                {
                    pc.Zdjecie4 = ListaKolumn.Where(x => x.ToLower() == "zdjecie 4" || x.ToLower() == "zdjecie4" ||
                    x.ToLower() == "zdjęcie 4" || x.ToLower() == "zdjęcie4").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "zdjecie 5" || x.ToLower() == "zdjecie5"
                    || x.ToLower() == "zdjęcie 5" || x.ToLower() == "zdjęcie5").FirstOrDefault() != null)
                {
                    pc.Zdjecie5 = ListaKolumn.Where(x => x.ToLower() == "zdjecie 5" || x.ToLower() == "zdjecie5" ||
                    x.ToLower() == "zdjęcie 5" || x.ToLower() == "zdjęcie5").FirstOrDefault();
                }
                // Same four-variant rule; header "Pole Własne 3" lowercases to "pole własne 3" and
                // maps to PoleWlasne3.
                if (ListaKolumn.Where(x => x.ToLower() == "pole wlasne 1" || x.ToLower() == "pole wlasne1" ||
                    x.ToLower() == "pole własne 1" || x.ToLower() == "pole własne1").FirstOrDefault() != null)
                {
                    pc.PoleWlasne1 = ListaKolumn.Where(x => x.ToLower() == "pole wlasne 1" || x.ToLower() == "pole wlasne1" ||
                    x.ToLower() == "pole własne 1" || x.ToLower() == "pole własne1").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "pole wlasne 2" || x.ToLower() == "pole wlasne2"  ||
                    x.ToLower() == "pole własne 2" || x.ToLower() == "pole własne2").FirstOrDefault() != null)
                {
                    pc.PoleWlasne2 = ListaKolumn.Where(x => x.ToLower() == "pole wlasne 2" || x.ToLower() == "pole wlasne2" ||
                    x.ToLower() == "pole własne 2" || x.ToLower() == "pole własne2").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "pole wlasne 3" || x.ToLower() == "pole wlasne3" ||
                    x.ToLower() == "pole własne 3" || x.ToLower() == "pole własne3").FirstOrDefault() != null)
                {
                    pc.PoleWlasne3 = ListaKolumn.Where(x => x.ToLower() == "pole wlasne 3" || x.ToLower() == "pole wlasne3" ||
                    x.ToLower() == "pole własne 3" || x.ToLower() == "pole własne3").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "pole wlasne 4" || x.ToLower() == "pole wlasne4" ||
                    x.ToLower() == "pole własne 4" || x.ToLower() == "pole własne4").FirstOrDefault() != null)
                {
                    pc.PoleWlasne4 = ListaKolumn.Where(x => x.ToLower() == "pole wlasne 4" || x.ToLower() == "pole wlasne4" ||
                    x.ToLower() == "pole własne 4" || x.ToLower() == "pole własne4").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "pole wlasne 5" || x.ToLower() == "pole wlasne5" ||
                    x.ToLower() == "pole własne 5" || x.ToLower() == "pole własne5").FirstOrDefault() != null)
                {
                    pc.PoleWlasne5 = ListaKolumn.Where(x => x.ToLower() == "pole wlasne 5" || x.ToLower() == "pole wlasne5" ||
                    x.ToLower() == "pole własne 5" || x.ToLower() == "pole własne5").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "pole wlasne 6" || x.ToLower() == "pole wlasne6" ||
                    x.ToLower() == "pole własne 6" || x.ToLower() == "pole własne6").FirstOrDefault() != null)
                {
                    pc.PoleWlasne6 = ListaKolumn.Where(x => x.ToLower() == "pole wlasne 6" || x.ToLower() == "pole wlasne6" ||
                    x.ToLower() == "pole własne 6" || x.ToLower() == "pole własne6").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "pole wlasne 7" || x.ToLower() == "pole wlasne7" ||
                    x.ToLower() == "pole własne 7" || x.ToLower() == "pole własne7").FirstOrDefault() != null)
                {
                    pc.PoleWlasne7 = ListaKolumn.Where(x => x.ToLower() == "pole wlasne 7" || x.ToLower() == "pole wlasne7" ||
                    x.ToLower() == "pole własne 7" || x.ToLower() == "pole własne7").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "pole wlasne 8" || x.ToLower() == "pole wlasne8" ||
                    x.ToLower() == "pole własne 8" || x.ToLower() == "pole własne8").FirstOrDefault() != null)
                {
                    pc.PoleWlasne8 = ListaKolumn.Where(x => x.ToLower() == "pole wlasne 8" || x.ToLower() == "pole wlasne8" ||
                    x.ToLower() == "pole własne 8" || x.ToLower() == "pole własne8").FirstOrDefault();
                }
                #endregion Kluczowe pola

                #region Kontakt
                // Contact fields are written into the nested Kontakty object, which the
                // initializer above guarantees is not null.
                if (ListaKolumn.Where(x => x.ToLower() == "numer lub adres").FirstOrDefault() != null)
                {
                    pc.Kontakty.NumerLubAdres = ListaKolumn.Where(x => x.ToLower() == "numer lub adres").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "rodzaj").FirstOrDefault() != null)
                {
                    pc.Kontakty.Rodzaj = ListaKolumn.Where(x => x.ToLower() == "rodzaj").FirstOrDefault();
                }
                // Exact equality keeps "kontakt podstawowy" apart from the plain "podstawowy"
                // label used later for the extra address.
                if (ListaKolumn.Where(x => x.ToLower() == "kontakt podstawowy").FirstOrDefault() != null)
                {
                    pc.Kontakty.KontaktPodstawowy = ListaKolumn.Where(x => x.ToLower() == "kontakt podstawowy").FirstOrDefault();
                }
                #endregion Kontakt

                #region Adres Głowny
                // Main address fields go into the nested Adres object; because the match is exact,
                // "Ulica dodatkowa" does not match "ulica" here.
                if (ListaKolumn.Where(x => x.ToLower() == "ulica").FirstOrDefault() != null)
                {
                    pc.Adres.Ulica = ListaKolumn.Where(x => x.ToLower() == "ulica").FirstOrDefault();
                }
                // Accepts "nr domu" and "nrdomu" but not "nr. domu"; "Nr domu dodatkowy" is left
                // for the extra address section.
                if (ListaKolumn.Where(x => x.ToLower() == "nr domu" || x.ToLower() == "nrdomu").FirstOrDefault() != null)
                {
                    pc.Adres.NrDomu = ListaKolumn.Where(x => x.ToLower() == "nr domu" || x.ToLower() == "nrdomu").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "nr lokalu" || x.ToLower() == "nrlokalu").FirstOrDefault() != null)
                {
                    pc.Adres.NrLokalu = ListaKolumn.Where(x => x.ToLower() == "nr lokalu" || x.ToLower() == "nrlokalu").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "kod pocztowy").FirstOrDefault() != null)
                {
                    pc.Adres.KodPocztowy = ListaKolumn.Where(x => x.ToLower() == "kod pocztowy").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "miasto").FirstOrDefault() != null)
                {
                    pc.Adres.Miasto = ListaKolumn.Where(x => x.ToLower() == "miasto").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "poczta").FirstOrDefault() != null)
                {
                    pc.Adres.Poczta = ListaKolumn.Where(x => x.ToLower() == "poczta").FirstOrDefault();
                }
                // Both spellings are accepted, so "Województwo" and "wojewodztwo" both map to
                // Wojewodztwo.
                if (ListaKolumn.Where(x => x.ToLower() == "wojewodztwo" || x.ToLower() == "województwo").FirstOrDefault() != null)
                {
                    pc.Adres.Wojewodztwo = ListaKolumn.Where(x => x.ToLower() == "wojewodztwo" || x.ToLower() == "województwo").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "kraj").FirstOrDefault() != null)
                {
                    pc.Adres.Kraj = ListaKolumn.Where(x => x.ToLower() == "kraj").FirstOrDefault();
                }
                #endregion Adres Głowny

                #region Adres Dodatkowy
                // Extra address fields use their own labels, each ending in a form of "dodatkowy",
                // and they go into the nested AdresyDodatkowe object.
                if (ListaKolumn.Where(x => x.ToLower() == "nazwa dodatkowa").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.NazwaDodatkowa = ListaKolumn.Where(x => x.ToLower() == "nazwa dodatkowa").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "ulica dodatkowa").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.UlicaDodatkowa = ListaKolumn.Where(x => x.ToLower() == "ulica dodatkowa").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "nr domu dodatkowy").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.NrDomuDodatkowy = ListaKolumn.Where(x => x.ToLower() == "nr domu dodatkowy").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "nr lokalu dodatkowy").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.NrLokaluDodatkowy = ListaKolumn.Where(x => x.ToLower() == "nr lokalu dodatkowy").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "kod pocztowy dodatkowy").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.KodPocztowyDodatkowy = ListaKolumn.Where(x => x.ToLower() == "kod pocztowy dodatkowy").FirstOrDefault();
                }
                // The town, region and country labels each accept the accented and the unaccented
                // spelling.
                if (ListaKolumn.Where(x => x.ToLower() == "miejscowość dodatkowa" || x.ToLower() == "miejscowosc dodatkowa").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.MiejscowoscDodatkowa = ListaKolumn.Where(x => x.ToLower() == "miejscowość dodatkowa" || x.ToLower() == "miejscowosc dodatkowa").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "poczta dodatkowa").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.PocztaDodatkowa = ListaKolumn.Where(x => x.ToLower() == "poczta dodatkowa").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "województwo dodatkowe" || x.ToLower() == "wojewodztwo dodatkowe").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.WojewodztwoDodatkowe = ListaKolumn.Where(x => x.ToLower() == "województwo dodatkowe" || x.ToLower() == "wojewodztwo dodatkowe").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "państwo dodatkowe" || x.ToLower() == "panstwo dodatkowe").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.PanstwoDodatkowe = ListaKolumn.Where(x => x.ToLower() == "państwo dodatkowe" || x.ToLower() == "panstwo dodatkowe").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "typ adresu").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.TypAdresu = ListaKolumn.Where(x => x.ToLower() == "typ adresu").FirstOrDefault();
                }
                // A header named exactly "Podstawowy" is treated as the extra address's primary
                // flag column.
                if (ListaKolumn.Where(x => x.ToLower() == "podstawowy").FirstOrDefault() != null)
                {
                    pc.AdresyDodatkowe.Podstawowy = ListaKolumn.Where(x => x.ToLower() == "podstawowy").FirstOrDefault();
                }
                #endregion Adres Dodatkowy
                // Assigning through the property raises a single PropertyChanged, after all fields
                // have been filled.
                this.PropertyObject = pc;

            }
            catch (Exception ex)
            { }
        }

        public void FinishClick()
        {
        }
        #endregion Metody
        /// <summary>
        /// Raised by OnPropertyChanged; bindings to PropertyObject and ListaKolumnExcel subscribe
        /// here.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The callers in this class pass explicit names, so CallerMemberName applies only when the
        /// argument is left out; with no subscribers, the null-conditional call does nothing.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
