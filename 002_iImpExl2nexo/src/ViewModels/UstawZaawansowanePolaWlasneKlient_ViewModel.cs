using i_ImpExl2Nexo;
using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.Views;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using InsERT.Mox.ObiektyBiznesowe;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.ViewModels
{
    /// <summary>
    /// One tab per advanced custom field on Podmiot. Each grid edits a PWObjectKlient, and
    /// btnZapisz_Click gathers them back into SlPW, keyed by the grid's Tag.
    /// </summary>
    public class UstawZaawansowanePolaWlasneKlient_ViewModel : INotifyPropertyChanged
    {
        #region Private Field
        List<RadTabItem> _listaTab = null;
        Dictionary<string, PWObjectKlient> _dic = null;
        #endregion

        #region Constructors
        public UstawZaawansowanePolaWlasneKlient_ViewModel(ref RadTabControl RTC)
        {
            this.rtc = RTC;
            LadujZakladki();
        }
        #endregion
        #region Properties

        private RadTabControl rtc { get; set; }
        public List<RadTabItem> TabLista
        {
            get { return _listaTab; }
            set
            {
                _listaTab = value;
                OnPropertyChanged("TabLista");
            }
        }

        /// <summary>
        /// Written only by btnZapisz_Click. It is null until a save has collected at least one
        /// entry.
        /// </summary>
        public Dictionary<string, PWObjectKlient> SlPW
        {
            get
            {
                return _dic;
            }
            set
            {
                _dic = value;
            }
        }
        #endregion

        #region FUNKCJE


        /// <summary>
        /// Tabs appear only when Podmiot both supports advanced custom fields and has some defined.
        /// Any exception is shown and leaves TabLista unchanged.
        /// </summary>
        private void LadujZakladki()
        {
            try
            {
                if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                {
                    //spradza czy obsługuje zaawansowane pola wlasne
                    var ZPW = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                    var czyObslugujeZPW = ZPW.ObslugujeZaawansowanePolaWlasne(typeof(Podmiot));
                    bool czyWykorzystaneNaPodmiocie = false;
                    if (czyObslugujeZPW)
                    {
                        // Only asked when support was confirmed; otherwise it stays false.
                        czyWykorzystaneNaPodmiocie = ZPW.PosiadaZaawansowanePolaWlasne(typeof(Podmiot));
                    }
                    if (czyObslugujeZPW && czyWykorzystaneNaPodmiocie)
                    {
                        //sprawdzam czy są jakies zaawansowane pola wlasne
                        List<IZaawansowanePoleWlasne> lstZaawansowanePolaWlasne = new List<IZaawansowanePoleWlasne>();
                        lstZaawansowanePolaWlasne = ZPW.PobierzZaawansowanePolaWlasne<Podmiot>().ToList();

                        if (lstZaawansowanePolaWlasne != null && lstZaawansowanePolaWlasne.Count > 0)
                        {
                            //jeżeli są to wczytuje panele property grid
                            List<RadTabItem> lst = new List<RadTabItem>();
                            for (int i = 0; i < lstZaawansowanePolaWlasne.Count; i++)
                            {
                                IZaawansowanePoleWlasne daneZPW = lstZaawansowanePolaWlasne[i];
                                RadTabItem itm = new RadTabItem();
                                // The key is the field name with spaces replaced by underscores,
                                // e.g. "Numer umowy" becomes "Numer_umowy". The same key is looked
                                // up in PageSelectPropertyKlient_ViewModel.SlownikPW to prefill
                                // the grid, so earlier values reappear; otherwise a new empty
                                // PWObjectKlient is used so the grid always has an object.
                                RadPropertyGrid rpg = new RadPropertyGrid();

                                //tworze nazwe na podstawie nazwy pola wlasnego
                                string stKeyName = daneZPW.Nazwa.Replace(" ", "_");

                                //Ustawienie stworzonej nazwy
                                rpg.Tag = stKeyName;

                                // sprawdzenie czy pole jest w slowniku, jezeli nie wczyta pusty
                                if (PageSelectPropertyKlient_ViewModel.SlownikPW != null && SprawdzCzyJestWSlowniku(stKeyName))
                                    rpg.Item = PageSelectPropertyKlient_ViewModel.SlownikPW[stKeyName];
                                else
                                    rpg.Item = (PWObjectKlient)new PWObjectKlient();
                                itm.Header = daneZPW.Nazwa;
                                itm.Content = rpg;
                                lst.Add(itm);
                            }
                            if (lst.Count > 0)
                            {
                                TabLista = lst;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd wczytania pól własnych:\n\n" + ex.Message, "Pola własne", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Reads the tabs back from rtc.ItemsSource, which must be a List&lt;RadTabItem&gt; whose
        /// contents are RadPropertyGrids holding PWObjectKlient. Two grids with the same Tag make
        /// Add throw; the exception is rethrown and SlPW stays as it was.
        /// </summary>
        public void btnZapisz_Click()
        {
            // przygotowanie slownika do zwrotu
            try
            {
                Dictionary<string, PWObjectKlient> wyn = new Dictionary<string, PWObjectKlient>();

                if (rtc.ItemsSource != null)
                {
                    List<RadTabItem> lst = (List<RadTabItem>)rtc.ItemsSource;
                    if (lst != null && lst.Count > 0)
                    {
                        //wczytanie danych
                        for (int i = 0; i < lst.Count; i++)
                        {
                            RadPropertyGrid rpg = (RadPropertyGrid)lst[i].Content;
                            string stKeyName = (string)rpg.Tag;
                            PWObjectKlient PWO = (PWObjectKlient)rpg.Item;
                            wyn.Add(stKeyName, PWO);
                        }
                        // With no tabs the previous dictionary is kept.
                        if (wyn.Count > 0)
                        {
                            _dic = wyn;
                        }
                    }
                }
            }
            catch (Exception) { throw; }

        }

        /// <summary>
        /// The dictionary indexer throws for a missing key, and the catch turns that into false. A
        /// key mapped to null also gives false.
        /// </summary>
        private bool SprawdzCzyJestWSlowniku(string nazwa)
        {
            bool wyn = false;
            try
            {
                wyn = PageSelectPropertyKlient_ViewModel.SlownikPW[nazwa] != null;
            }
            catch
            {

            }
            return wyn;
        }
        #endregion

        #region EventObsluga
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
