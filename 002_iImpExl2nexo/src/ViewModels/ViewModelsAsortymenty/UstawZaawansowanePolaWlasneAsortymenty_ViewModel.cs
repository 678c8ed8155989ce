/*
 * Same pattern as the price-list dialog, applied to advanced custom fields of Asortyment. Tabs are
 * built only when Sfera is running and the custom-field service both supports such fields for
 * Asortyment and reports that it has some. Each field gets a RadPropertyGrid editing a PWObject,
 * prefilled from the page view model's static SlownikPW through SprawdzCzyJestWSlowniku. Unlike
 * the price-list version, any error while loading is swallowed and TabLista stays null.
 * btnZapisz_Click collects each grid's Tag and Item into SlPW.
 */
using i_ImpExl2nexo.Models.ModelsAsortymenty;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty
{
    public class UstawZaawansowanePolaWlasneAsortymenty_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept from the constructor so btnZapisz_Click can read the tab items back.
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

        private Dictionary<string, PWObject> _dic;
        /// <summary>
        /// Null until btnZapisz_Click stores a dictionary with at least one entry.
        /// </summary>
        public Dictionary<string, PWObject> SlPW
        {
            get { return _dic; }
            set
            {
                _dic = value;
            }
        }

        public UstawZaawansowanePolaWlasneAsortymenty_ViewModel(ref RadTabControl RTC)
        {
            rtc = RTC;

            LadujZakladki();
        }

        /// <summary>
        /// Any exception leaves the dialog without tabs instead of failing the constructor.
        /// </summary>
        private void LadujZakladki()
        {
            try
            {
                if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                {
                    IZaawansowanePolaWlasne PW = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();

                    // PosiadaZaawansowanePolaWlasne is queried only when the type is supported;
                    // both answers must be true to build tabs.
                    bool czyObslugujeAsortyment = PW.ObslugujeZaawansowanePolaWlasne(typeof(Asortyment));
                    bool czyAsortymentPosiadaAktywnePW = false;

                    if (czyObslugujeAsortyment)
                    {
                        czyAsortymentPosiadaAktywnePW = PW.PosiadaZaawansowanePolaWlasne(typeof(Asortyment));
                    }

                    if (czyObslugujeAsortyment && czyAsortymentPosiadaAktywnePW)
                    {
                        var AktywnePolaDlaWybranegoKontrahentaTypu = PW.PobierzZaawansowanePolaWlasne<Asortyment>().ToList();

                        if (AktywnePolaDlaWybranegoKontrahentaTypu != null)
                        {
                            if (AktywnePolaDlaWybranegoKontrahentaTypu.Count > 0)
                            {
                                List<RadTabItem> listarad = new List<RadTabItem>();

                                for (int i = 0; i < AktywnePolaDlaWybranegoKontrahentaTypu.Count; i++)
                                {
                                    IZaawansowanePoleWlasne polaW = AktywnePolaDlaWybranegoKontrahentaTypu[i];

                                    RadTabItem rtbi = new RadTabItem();
                                    RadPropertyGrid rpg = new RadPropertyGrid();

                                    // Spaces become underscores; this name is the grid's Tag and
                                    // the key in SlownikPW.
                                    string nazwapola = polaW.Nazwa.Replace(" ", "_");

                                    rpg.Tag = nazwapola;

                                    // A null dictionary, a missing key or a null value all give a
                                    // fresh PWObject; only a non-null stored entry is reused.
                                    rpg.Item = PageSelectPropertyAsortymenty_ViewModel.SlownikPW != null ? SprawdzCzyJestWSlowniku(nazwapola) ? PageSelectPropertyAsortymenty_ViewModel.SlownikPW[nazwapola] : new PWObject() : new PWObject();

                                    rtbi.Header = polaW.Nazwa;
                                    rtbi.Content = rpg;

                                    listarad.Add(rtbi);
                                }

                                // Assigned only when at least one tab exists, which raises
                                // PropertyChanged for the binding.
                                if (listarad.Count > 0)
                                {
                                    TabLista = listarad;
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Requires ItemsSource to be a List&lt;RadTabItem&gt; whose items hold RadPropertyGrid
        /// controls with a string Tag and a PWObject Item; otherwise the cast throws and the
        /// exception is rethrown.
        /// </summary>
        public void btnZapisz_Click()
        {
            try
            {
                Dictionary<string, PWObject> dic = new Dictionary<string, PWObject>();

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
                                PWObject val = (PWObject)RPG.Item;

                                // A duplicate key makes Add throw; the exception is rethrown and
                                // the earlier dictionary stays in place.
                                dic.Add(key, val);
                            }

                            // With no tabs, the previous SlPW is kept.
                            if (dic.Count > 0)
                            {
                                _dic = dic;
                            }
                        }
                    }
                }
            }
            catch(Exception) { throw; }
        }

        /// <summary>
        /// Returns true only when the static SlownikPW holds a non-null value under the name. A
        /// missing key makes the indexer throw KeyNotFoundException, and a null dictionary throws
        /// as well; both are caught and give false.
        /// </summary>
        private bool SprawdzCzyJestWSlowniku(string nazwa)
        {
            bool hasItem = false;

            try
            {
                hasItem = PageSelectPropertyAsortymenty_ViewModel.SlownikPW[nazwa] != null;
            }
            catch { }

            return hasItem;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
