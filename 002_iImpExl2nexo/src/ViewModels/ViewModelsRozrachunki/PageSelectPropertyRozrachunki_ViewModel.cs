/*
 * Backs the column-mapping page of the import wizard. It reads the column names of the chosen
 * Excel file, offers them as a list that starts with an empty entry, and fills a
 * PropertyClassRozrachunki with the column chosen for each field. One constructor starts from a
 * file path and maps columns by name automatically; the other starts from a saved profile and
 * keeps that profile's mapping. Setting ListaKolumnExcel also writes the static ListaKolumn, which
 * the automatic mapping reads, and resets the mapping object, so any mapping must be applied after
 * the columns are loaded. Commands close the page, rerun the automatic mapping or clear it.
 */
using DlaNexo_WPF.ViewModels.Commands;
using i_ImpExl2nexo.Models.ModelsRozrachunki;
using i_ImpExl2nexo.Views.ViewsRozrachunki;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Pomocne;
using Telerik.Windows.Controls;
#pragma warning disable 67

namespace i_ImpExl2nexo.ViewModels.ViewModelsRozrachunki
{
    public class PageSelectPropertyRozrachunki_ViewModel : INotifyPropertyChanged
    {
        RadWizard WP;
        RadPropertyGrid RPG;
        /// <summary>
        /// Callback given by the creator of this view model; SaveAndClose is its only caller.
        /// </summary>
        private Action Close { get; set; }

        public PageSelectPropertyRozrachunki_ViewModel(string filepath, ref RadPropertyGrid rpg, Action close)
        {
            RPG = rpg;
            Close = close;
            Mapuj = new RelayCommand(SaveAndClose);
            AutoMapuj = new RelayCommand(AutoMapuj_Click);       // Wymapuj automatycznie
            UsunMapuj = new RelayCommand(UsunMapuj_Click);       // Usuń mapowanie
            UstawCenniki = new RelayCommand(UstawCenniki_Click);
            UstawPW = new RelayCommand(UstawPW_Click);
            ZaladujListeKolumn(filepath);
            // Runs after ZaladujListeKolumn because it matches against the static ListaKolumn that
            // the load fills.
            UstawMapowanie();
        }
        public PageSelectPropertyRozrachunki_ViewModel(ProfilClassRozrachunki PC, ref RadPropertyGrid rpg, Action close)
        {
            RPG = rpg;
            Close = close;
            Mapuj = new RelayCommand(SaveAndClose);
            AutoMapuj = new RelayCommand(AutoMapuj_Click);       // Wymapuj automatycznie
            UsunMapuj = new RelayCommand(UsunMapuj_Click);       // Usuń mapowanie
            UstawCenniki = new RelayCommand(UstawCenniki_Click);
            UstawPW = new RelayCommand(UstawPW_Click);
            ZaladujListeKolumn(PC.Parametry.SciezkaDoPliku);
            // Assigned after the columns are loaded, because the ListaKolumnExcel setter replaces
            // PropertyObject with an empty object and would otherwise overwrite the profile's
            // mapping.
            PropertyObject = PC.UstawieniaMapowania;
        }

        private PropertyClassRozrachunki propertyClass;

        public PropertyClassRozrachunki PropertyObject
        {
            get => propertyClass;
            set
            {
                propertyClass = value;
                OnPropertyChanged(nameof(PropertyObject));
            }
        }

        private List<string> _listColumns;

        /// <summary>
        /// Static, so it is shared by every instance of this view model and holds the columns of
        /// the last file loaded by any of them.
        /// </summary>
        private static List<string> _li;

        /// <summary>
        /// Setting the list also copies it into ListaKolumn and swaps in a new empty mapping,
        /// raising PropertyChanged for both PropertyObject and this property.
        /// </summary>
        public List<string> ListaKolumnExcel
        {
            get => _listColumns;
            set
            {
                _listColumns = value;
                ListaKolumn = value;
                PropertyClassRozrachunki mappingcols = new PropertyClassRozrachunki();
                PropertyObject = mappingcols;

                OnPropertyChanged(nameof(ListaKolumnExcel));
            }
        }

        public static List<string> ListaKolumn
        {
            get => _li;
            set => _li = value;
        }

        public PageFinishRozrachunki Strona3 { get; set; }

        public ICommand Mapuj { get; set; }
        public ICommand AutoMapuj { get; set; }
        public ICommand UsunMapuj { get; set; }
        public ICommand UstawCenniki { get; set; }
        public ICommand UstawPW { get; set; }

        private void ZaladujListeKolumn(string filepath)
        {
            try
            {
                // Only the first table of the returned DataSet is read. For example, columns Kwota
                // and Podmiot give the list "", "Kwota", "Podmiot".
                DlaExcel klasaExcel = new DlaExcel();
                string connstring = klasaExcel.GetConnectionString(filepath);
                System.Data.DataSet dane = klasaExcel.CzytajKolumnyExcel(connstring);
                // When nothing is read, the list holds only the blank entry, so neither this page
                // nor auto-mapping uses the columns of a file loaded earlier.
                if (dane != null)
                {
                    System.Data.DataColumnCollection cols = dane.Tables[0].Columns;
                    List<string> listaCol = new List<string>();

                    listaCol.Add("");
                    for (int i = 0; i < cols.Count; i++)
                        listaCol.Add(cols[i].ColumnName);

                    ListaKolumnExcel = listaCol;
                }
                else
                {
                    ListaKolumnExcel = new List<string> { "" };
                }
            }
            catch (Exception e)
            {
                // Rethrown as a plain Exception carrying only the message, so callers, including
                // both constructors, see neither the original type nor its stack.
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Rebuilds the finish page from the current grid each time. The old page is removed first
        /// so the wizard never holds two of them, and the new one is added at the end of
        /// WizardPages.
        /// </summary>
        private void SetPageFinish(object obj)
        {
            try
            {
                if (Strona3 != null)
                {
                    WP.WizardPages.Remove(Strona3);
                    Strona3 = new PageFinishRozrachunki(ref RPG, ref WP);
                    WP.WizardPages.Add(Strona3);
                }
                else
                {
                    Strona3 = new PageFinishRozrachunki(ref RPG, ref WP);
                    WP.WizardPages.Add(Strona3);
                }

            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// The mapping is already held in PropertyObject, so saving amounts to invoking the close
        /// callback; any error from it is swallowed.
        /// </summary>
        private void SaveAndClose(object obj)
        {
            try
            {
                Close.Invoke();
            }
            catch
            {
                // ignored
            }
        }

        private void UstawCenniki_Click(object obj)
        {
        }
        private void UstawPW_Click(object obj)
        {
        }
        private void AutoMapuj_Click(object obj)
        {
            try
            {
                UstawMapowanie();
            }
            catch
            {
                // ignored
            }

        }

        /// <summary>
        /// A freshly constructed object replaces the current mapping, and the PropertyChanged
        /// notification lets the view show it.
        /// </summary>
        private void UsunMapuj_Click(object obj)
        {
            try
            {
                PropertyObject = new PropertyClassRozrachunki();
            }
            catch
            {
                // ignored
            }

        }
        /// <summary>
        /// Each field takes the first column whose lower-cased name equals the expected heading,
        /// and keeps the column's own spelling. Some fields accept the heading both with and
        /// without Polish letters, and a field with no match keeps the value a new
        /// PropertyClassRozrachunki has. If ListaKolumn is null, the first Where throws, the catch
        /// swallows it and PropertyObject stays as it was.
        /// </summary>
        private void UstawMapowanie()
        {
            try
            {

                PropertyClassRozrachunki pc = new PropertyClassRozrachunki();

                #region "Mapowanie domyślne"

                if (ListaKolumn.Where(x => x.ToLower() == "rodzaj").FirstOrDefault() != null)
                    pc.Rodzaj = ListaKolumn.Where(x => x.ToLower() == "rodzaj").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "dokument").FirstOrDefault() != null)
                    pc.Dokument = ListaKolumn.Where(x => x.ToLower() == "dokument").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "data dokumentu").FirstOrDefault() != null)
                    pc.DataDokumentu = ListaKolumn.Where(x => x.ToLower() == "data dokumentu").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "odsetki").FirstOrDefault() != null)
                    pc.Odsetki = ListaKolumn.Where(x => x.ToLower() == "odsetki").FirstOrDefault();

                // Matches either "termin pł." with the trailing dot or "termin pl" without it. For
                // example, a column "Termin pł." lowers to "termin pł." and is stored as "Termin
                // pł.".
                if (ListaKolumn.Where(x => x.ToLower() == "termin pł." || x.ToLower() == "termin pl").FirstOrDefault() != null)
                    pc.TerminPl = ListaKolumn.Where(x => x.ToLower() == "termin pł." || x.ToLower() == "termin pl").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "data powstania").FirstOrDefault() != null)
                    pc.DataPowstania = ListaKolumn.Where(x => x.ToLower() == "data powstania").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "podmiot").FirstOrDefault() != null)
                    pc.Podmiot = ListaKolumn.Where(x => x.ToLower() == "podmiot").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "waluta").FirstOrDefault() != null)
                    pc.Waluta = ListaKolumn.Where(x => x.ToLower() == "waluta").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "kwota").FirstOrDefault() != null)
                    pc.Kwota = ListaKolumn.Where(x => x.ToLower() == "kwota").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "kwota vat").FirstOrDefault() != null)
                    pc.KwotaVAT = ListaKolumn.Where(x => x.ToLower() == "kwota vat").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "tytułem" || x.ToLower() == "tytulem").FirstOrDefault() != null)
                    pc.Tytulem = ListaKolumn.Where(x => x.ToLower() == "tytułem" || x.ToLower() == "tytulem").FirstOrDefault();

                if (ListaKolumn.Where(x => x.ToLower() == "mpp").FirstOrDefault() != null)
                    pc.MPP = ListaKolumn.Where(x => x.ToLower() == "mpp").FirstOrDefault();
                
                if (ListaKolumn.Where(x => x.ToLower() == "domyślny sposób rozliczania" || x.ToLower()== "domyslny sposob rozliczania").FirstOrDefault() != null)
                    pc.DomyslnySposobRozliczania = ListaKolumn.Where(x => x.ToLower() == "domyślny sposób rozliczania"|| x.ToLower()== "domyslny sposob rozliczania").FirstOrDefault();
                
                if (ListaKolumn.Where(x => x.ToLower() == "wrażliwy" || x.ToLower() == "wrazliwy").FirstOrDefault() != null)
                    pc.Wrazliwy = ListaKolumn.Where(x => x.ToLower() == "wrażliwy" || x.ToLower()== "wrazliwy").FirstOrDefault();
               
                if (ListaKolumn.Where(x => x.ToLower() == "ściągalność" || x.ToLower() == "sciagalnosc").FirstOrDefault() != null)
                    pc.Sciagalnosc = ListaKolumn.Where(x => x.ToLower() == "ściągalność" || x.ToLower()== "sciagalnosc").FirstOrDefault();
                #endregion

                // Assigned once at the end, so the view gets a single change notification for the
                // whole mapping.
                PropertyObject = pc;
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Passes the call on to the finish page; Strona3 must already exist, otherwise this throws
        /// NullReferenceException.
        /// </summary>
        public void FinishClick()
        {
            Strona3.FinishClick();
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
