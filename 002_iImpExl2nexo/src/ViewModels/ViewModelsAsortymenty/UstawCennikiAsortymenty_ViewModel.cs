/*
 * Builds one tab for each price list in the running nexo Sfera. Each tab holds a RadPropertyGrid
 * that edits a CennikObject. The grid is prefilled from the page view model's static
 * SlownikCennikow when that dictionary has a non-null entry under the same key, and gets a new
 * object otherwise. btnZapisz_Click walks the tab control's items and collects each grid's Tag and
 * Item into a new dictionary, which it exposes through SlownikCennikow. It reads rtc.ItemsSource
 * rather than TabLista, so it relies on the tabs being the tab control's items.
 */
using i_ImpExl2nexo.Models.ModelsAsortymenty;
using InsERT.Moria.CennikiICeny;
using InsERT.Moria.ModelDanych;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty
{
    public class UstawCennikiAsortymenty_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept from the constructor only so btnZapisz_Click can read the tabs back.
        /// </summary>
        private RadTabControl rtc { get; set; }

        private List<RadTabItem> _listaTab;
        public List<RadTabItem> TabLista
        {
            get { return _listaTab; }
            set
            {
                _listaTab = value;
                OnPropertyChanged("TabLista");
            }
        }

        private Dictionary<string, CennikObject> _dic;
        /// <summary>
        /// Null until btnZapisz_Click stores a dictionary with at least one entry.
        /// </summary>
        public Dictionary<string, CennikObject> SlownikCennikow
        {
            get { return _dic; }
            set
            {
                _dic = value;
            }
        }

        public UstawCennikiAsortymenty_ViewModel(ref RadTabControl RTC)
        {
            rtc = RTC;

            LadujZakladki();
        }

        /// <summary>
        /// Does nothing when Sfera is not running or there are no price lists; TabLista then stays
        /// null. Exceptions are rethrown, so the constructor fails.
        /// </summary>
        private void LadujZakladki()
        {
            try
            {
                if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                {
                    List<Cennik> listcen = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<ICenniki>().Dane.Wszystkie().ToList();

                    if (listcen != null)
                    {
                        if (listcen.Count > 0)
                        {
                            List<RadTabItem> listarad = new List<RadTabItem>();

                            for (int i = 0; i < listcen.Count; i++)
                            {
                                Cennik polaW = listcen[i];

                                RadTabItem rtbi = new RadTabItem();
                                RadPropertyGrid rpg = new RadPropertyGrid();

                                // Spaces become underscores, and the result is both the grid's
                                // Tag and the dictionary key. For example, the title "Cena A" is
                                // stored under "Cena_A".
                                string nazwapola = polaW.Tytul.Replace(" ", "_");

                                rpg.Tag = nazwapola;

                                rpg.Item = PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow != null && PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow.ContainsKey(nazwapola) && PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow[nazwapola] != null ? PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow[nazwapola] : new CennikObject();

                                rtbi.Header = polaW.Tytul;
                                rtbi.Content = rpg;

                                listarad.Add(rtbi);
                            }

                            if (listarad.Count > 0)
                            {
                                // Assigned only when at least one tab exists, which raises
                                // PropertyChanged for the binding.
                                TabLista = listarad;
                            }
                        }
                    }
                }
            }
            catch(Exception) { throw; }
        }

        /// <summary>
        /// Requires ItemsSource to be a List&lt;RadTabItem&gt; whose items each hold a
        /// RadPropertyGrid with a string Tag and a CennikObject Item; otherwise the cast throws and
        /// the exception is rethrown. Two titles that end up the same, such as "Cena A" and
        /// "Cena_A", make Add throw.
        /// </summary>
        public void btnZapisz_Click()
        {
            try
            {
                Dictionary<string, CennikObject> dic = new Dictionary<string, CennikObject>();

                var items = rtc.ItemsSource;

                if (items != null)
                {
                    List<RadTabItem> itema = (List<RadTabItem>)items;

                    if (itema != null)
                    {
                        if (itema.Count > 0)
                        {
                            for (int i = 0; i < itema.Count; i++)
                            {
                                RadPropertyGrid RPG = (RadPropertyGrid)itema[i].Content;

                                string key = (string)RPG.Tag;
                                CennikObject val = (CennikObject)RPG.Item;

                                dic.Add(key, val);
                            }

                            if (dic.Count > 0)
                            {
                                // With no tabs, the previous dictionary is kept.
                                _dic = dic;
                            }
                        }
                    }
                }
            }
            catch(Exception) { throw; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
