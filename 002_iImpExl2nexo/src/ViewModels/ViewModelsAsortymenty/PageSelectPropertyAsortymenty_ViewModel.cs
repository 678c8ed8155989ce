/*
 * Backs the assortment mapping page. It reads the column names of the first table that DlaExcel
 * returns for an Excel file, and holds a PropertyClassAsortymenty whose fields name the column
 * that feeds each item property. One constructor starts from a file path and maps columns by name.
 * The other takes a saved profile: it reads the columns from the profile's file path, then
 * restores the profile's mapping and its price-list and custom-field dictionaries. The column list
 * and both dictionaries are static, so every instance shares them, and the two dialog view models
 * in this folder read them directly.
 */
using DlaNexo_WPF.ViewModels.Commands;
using i_ImpExl2nexo.Models.ModelsAsortymenty;
using i_ImpExl2nexo.Views.ViewsAsortymenty;
using Pomocne;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty
{
    public class PageSelectPropertyAsortymenty_ViewModel : INotifyPropertyChanged

    {
        private RadWizard WP;
        private RadPropertyGrid RPG;

        /// <summary>
        /// Supplied by the page; SaveAndClose only invokes it and writes the mapping nowhere
        /// itself.
        /// </summary>
        private Action Close { get; set; }

        private PropertyClassAsortymenty propertyClass;
        /// <summary>
        /// The current mapping. Every change replaces the whole object and raises PropertyChanged,
        /// so a bound grid shows the new object.
        /// </summary>
        public PropertyClassAsortymenty PropertyObject
        {
            get { return propertyClass; }
            set
            {
                propertyClass = value;
                OnPropertyChanged("PropertyObject");
            }
        }

        private List<string> _listColumns;
        /// <summary>
        /// Setting the list also copies it into the static ListaKolumn and replaces PropertyObject
        /// with a fresh, empty mapping. Any mapping that should survive must therefore be assigned
        /// after the columns are loaded.
        /// </summary>
        public List<string> ListaKolumnExcel
        {
            get { return _listColumns; }
            set
            {
                _listColumns = value;
                ListaKolumn = value;

                PropertyObject = new PropertyClassAsortymenty()
                {
                     DostawcaPodstawowy=new DostawcaPodstawowyClass(),
                     Dostawca=new DostawcaClass(),
                     Producent=new ProducentClass(),
                     Odbiorca=new OdbiorcaClass(),
                     PodstawowaJednostka=new PodstawowaJM(),
                     DodatkowaJednostka=new DodatkowaJM()
                };

                OnPropertyChanged("ListaKolumnExcel");
            }
        }

        private static List<string> _li;
        /// <summary>
        /// Shared by all instances, so the file loaded last wins. UstawMapowanie reads it, and its
        /// first entry is the empty string.
        /// </summary>
        public static List<string> ListaKolumn
        {
            get { return _li; }
            set
            {
                _li = value;
            }
        }

        /// <summary>
        /// Keyed by price-list title or custom-field name with spaces turned into underscores. They
        /// are replaced by the dialogs on OK or by the profile constructor.
        /// </summary>
        public static Dictionary<string, CennikObject> SlownikCennikow { get; set; }
        public static Dictionary<string, PWObject> SlownikPW { get; set; }

        public ICommand Mapuj { get; set; }
        public ICommand AutoMapuj { get; set; }
        public ICommand UsunMapuj { get; set; }
        public ICommand UstawCenniki { get; set; }
        public ICommand UstawPW { get; set; }
             
        public PageSelectPropertyAsortymenty_ViewModel(string filepath, ref RadPropertyGrid rpg, Action close)
        {
            RPG = rpg;
            Close = close;

            Mapuj = new RelayCommand(SaveAndClose);
            AutoMapuj = new RelayCommand(AutoMapuj_Click);
            UsunMapuj = new RelayCommand(UsunMapuj_Click);
            UstawCenniki = new RelayCommand(UstawCenniki_Click);
            UstawPW= new RelayCommand(UstawPW_Click);

            // Must run before UstawMapowanie, which reads ListaKolumn. If the file gives no
            // DataSet, ListaKolumn holds only the empty entry.
            ZaladujListeKolumn(filepath);

            UstawMapowanie();
        }

        /// <summary>
        /// Requires PC and PC.Parametry to be non-null. The columns are loaded first because that
        /// load resets PropertyObject; only afterwards is the saved mapping assigned.
        /// </summary>
        public PageSelectPropertyAsortymenty_ViewModel(ProfilClassAsortymenty PC,ref RadPropertyGrid rpg, Action close)
        {
            RPG = rpg;
            Close = close;

            Mapuj = new RelayCommand(SaveAndClose);
            AutoMapuj = new RelayCommand(AutoMapuj_Click);
            UsunMapuj = new RelayCommand(UsunMapuj_Click);
            UstawCenniki = new RelayCommand(UstawCenniki_Click);
            UstawPW = new RelayCommand(UstawPW_Click);

            ZaladujListeKolumn(PC.Parametry.SciezkaDoPliku);

            PropertyObject = PC.UstawieniaMapowania;
            // The profile's price lists and custom fields become the current ones, so the dialogs
            // and the SELECT use them.
            SlownikCennikow = PC.SlownikCen;
            SlownikPW = PC.SlownikPW;
        }

        /// <summary>
        /// Builds the list as an empty entry followed by the first table's column names in order.
        /// For example, columns Symbol and Nazwa give "", "Symbol", "Nazwa". Any failure is
        /// rethrown as a plain Exception that carries only the message, so the constructor fails.
        /// </summary>
        private void ZaladujListeKolumn(string filepath)
        {
            try
            {     
                DlaExcel dlaexcel = new DlaExcel();
                string stringConection = dlaexcel.GetConnectionString(filepath);
                DataSet ds = dlaexcel.CzytajKolumnyExcel(stringConection);

                if (ds != null)
                {
                    // Only the first table is used. A DataSet with no tables throws here, and that
                    // exception goes through the catch below.
                    DataColumnCollection dataColumnCollection = ds.Tables[0].Columns;
                    List<string> listaKolumn = new List<string>() { "" };

                    for (int i = 0; i < dataColumnCollection.Count; i++)
                    {
                        listaKolumn.Add(dataColumnCollection[i].ColumnName);
                    }

                    ListaKolumnExcel = listaKolumn;
                }
                else
                {
                    ListaKolumnExcel = new List<string>() { "" };
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }    
        }     
        /// <summary>
        /// Exceptions thrown by the close action are swallowed.
        /// </summary>
        private void SaveAndClose(object obj)
        {
            try
            {
                Close();
            }
            catch { }     
        }
        /// <summary>
        /// Opens the price-list dialog modally over the main window. Only a true DialogResult
        /// replaces the static SlownikCennikow; cancelling or closing keeps the previous
        /// dictionary.
        /// </summary>
        private void UstawCenniki_Click(object obj)
        {
            UstawCennikiAsortymenty ust = new UstawCennikiAsortymenty();
            ust.Owner = Application.Current.MainWindow;
            ust.ShowDialog();

            if (ust.DialogResult.HasValue)
            {
                if (ust.DialogResult.Value)
                {
                    //pobierz słownik
                    SlownikCennikow = ust.SlownikCennikow;
                }
            }
        }
        /// <summary>
        /// Same flow as UstawCenniki_Click, but for the custom-field dictionary SlownikPW.
        /// </summary>
        private void UstawPW_Click(object obj)
        {
            UstawZaawansowanePolaWlasneAsortymenty ust=new UstawZaawansowanePolaWlasneAsortymenty();
            ust.Owner = Application.Current.MainWindow;
            ust.ShowDialog();

            if (ust.DialogResult.HasValue)
            {
                if (ust.DialogResult.Value)
                {
                    //pobierz słownik
                    SlownikPW = ust.SlownikPW;
                }
            }
        }

        /// <summary>
        /// Rebuilds the mapping from the column names and discards any manual choices. Errors are
        /// ignored.
        /// </summary>
        private void AutoMapuj_Click(object obj)
        {
            try { UstawMapowanie(); } catch { }
        }
        /// <summary>
        /// Clears the mapping to a fresh object whose six sub-objects are created, as in the other
        /// places that build one.
        /// </summary>
        private void UsunMapuj_Click(object obj)
        {
            try
            {
                PropertyObject = new PropertyClassAsortymenty() { DodatkowaJednostka = new DodatkowaJM(), PodstawowaJednostka = new PodstawowaJM(),Producent=new ProducentClass(),Dostawca=new DostawcaClass(),DostawcaPodstawowy=new DostawcaPodstawowyClass(),Odbiorca=new OdbiorcaClass() };
            }
            catch { }        
        }

        /// <summary>
        /// Builds a fresh mapping. For Symbol, Nazwa, Opis, Rodzaj, PKWiU and Uwagi, it looks for a
        /// column whose lower-cased name equals that word and stores the column's own spelling.
        /// WyszukiwaniePo also takes the symbol column. For example, a column "SYMBOL" sets both
        /// Symbol and WyszukiwaniePo to "SYMBOL". Unmatched fields keep their defaults. If anything
        /// throws, such as a null ListaKolumn, the error is swallowed and PropertyObject is left
        /// unchanged.
        /// </summary>
        private void UstawMapowanie()
        {
            try
            {              
                PropertyClassAsortymenty Kolec = new PropertyClassAsortymenty() { DodatkowaJednostka = new DodatkowaJM(), PodstawowaJednostka = new PodstawowaJM(), Producent = new ProducentClass(), Dostawca = new DostawcaClass(), DostawcaPodstawowy = new DostawcaPodstawowyClass(), Odbiorca = new OdbiorcaClass() };

                // FirstOrDefault picks the first match, so when two columns differ only in case,
                // the earlier one is used.
                if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
                {
                    Kolec.Symbol = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
                }

                if (ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault() != null)
                {
                    Kolec.Nazwa = ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault();
                }

                if (ListaKolumn.Where(x => x.ToLower() == "opis").FirstOrDefault() != null)
                {
                    Kolec.Opis = ListaKolumn.Where(x => x.ToLower() == "opis").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "rodzaj").FirstOrDefault() != null)
                {
                    Kolec.Rodzaj = ListaKolumn.Where(x => x.ToLower() == "rodzaj").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
                {
                    Kolec.WyszukiwaniePo = ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "pkwiu").FirstOrDefault() != null)
                {
                    Kolec.PKWiU = ListaKolumn.Where(x => x.ToLower() == "pkwiu").FirstOrDefault();
                }
                if (ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault() != null)
                {
                    Kolec.Uwagi = ListaKolumn.Where(x => x.ToLower() == "uwagi").FirstOrDefault();
                }

                // Assigning through the property raises PropertyChanged so the grid shows the new
                // mapping.
                PropertyObject = Kolec;
            }
            catch { }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A saved import profile. The profile constructor above reads all four members, and Parametry
    /// must carry SciezkaDoPliku.
    /// </summary>
    public class ProfilClassAsortymenty
    {
        public PropertyClassAsortymenty UstawieniaMapowania { get; set; }
        public ParametryClassAsortymenty Parametry { get; set; }
        //dodatki
        public Dictionary<string, CennikObject> SlownikCen { get; set; }
        public Dictionary<string, PWObject> SlownikPW { get; set; }
    }
}
