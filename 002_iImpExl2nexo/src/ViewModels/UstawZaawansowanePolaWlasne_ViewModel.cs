/*
 * Builds one tab per advanced custom field defined on Asortyment, each holding an empty
 * RadPropertyGrid tagged with a key made from the field name. The tabs are published through
 * TabLista, whose setter raises PropertyChanged. Tabs are created only when the Sfera is running,
 * Asortyment supports advanced custom fields and at least one is defined. Loading runs once in the
 * constructor; any exception is caught there and TabLista stays null.
 */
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
    public class UstawZaawansowanePolaWlasne_ViewModel : INotifyPropertyChanged
    {
        #region Private Field
        /// <summary>
        /// Backing field for TabLista; stays null unless at least one custom field produces a tab.
        /// </summary>
        List<RadTabItem> _listaTab = null;
        #endregion

        #region Constructors
        /// <summary>
        /// LadujZakladki catches every exception, so construction does not fail on loading errors;
        /// it only yields no tabs.
        /// </summary>
        public UstawZaawansowanePolaWlasne_ViewModel(ref RadTabControl RTC)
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
        #endregion

        #region FUNKCJE
        private void LadujZakladki()
        {
            try
            {
                if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                {
                    //sprawdza czy obsługuje zaawansowane pola wlasne
                    var ZPW = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                    // PosiadaZaawansowanePolaWlasne is only called when this reports support;
                    // otherwise czyWykorzystaneNaTowarze stays false and no tabs are built.
                    var czyObslugujeZPW = ZPW.ObslugujeZaawansowanePolaWlasne(typeof(Asortyment));
                    bool czyWykorzystaneNaTowarze = false;
                    if (czyObslugujeZPW)
                    {
                        czyWykorzystaneNaTowarze = ZPW.PosiadaZaawansowanePolaWlasne(typeof(Asortyment));
                    }
                    if (czyObslugujeZPW && czyWykorzystaneNaTowarze)
                    {
                        //sprawdzam czy są jakies zaawansowane pola wlasne
                        List<IZaawansowanePoleWlasne> lstZaawansowanePolaWlasne = new List<IZaawansowanePoleWlasne>();
                        // The generic call returns the field definitions for Asortyment; ToList
                        // fixes them so the loop can index them by position.
                        lstZaawansowanePolaWlasne = ZPW.PobierzZaawansowanePolaWlasne<Asortyment>().ToList();

                        if (lstZaawansowanePolaWlasne != null && lstZaawansowanePolaWlasne.Count > 0)
                        {
                            //jeżeli są to wczytuje panele property grid
                            List<RadTabItem> lst = new List<RadTabItem>();
                            for (int i = 0; i < lstZaawansowanePolaWlasne.Count; i++)
                            {
                                // Each field definition yields exactly one tab, in the order the
                                // definitions were returned.
                                IZaawansowanePoleWlasne daneZPW = lstZaawansowanePolaWlasne[i];
                                RadTabItem itm = new RadTabItem();
                                // The grid's Tag is the field name with spaces turned into
                                // underscores, e.g. "Kolor obudowy" becomes "Kolor_obudowy".
                                RadPropertyGrid rpg = new RadPropertyGrid();

                                //tworze nazwe na podstawie nazwy pola wlasnego
                                string stKeyName = daneZPW.Nazwa.Replace(" ", "_");

                                //Ustawienie stworzonej nazwy
                                rpg.Tag = stKeyName;
                                // The header keeps the field name with its spaces, while the Tag
                                // holds the underscored key, so "A B" and "A_B" both give the key
                                // "A_B".
                                itm.Header = daneZPW.Nazwa;
                                itm.Content = rpg;
                                lst.Add(itm);
                            }
                            if (lst.Count > 0)
                            {
                                // Setting the property, not the field, raises PropertyChanged so
                                // the bound control reloads its tabs.
                                TabLista = lst;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }
        public void btnZapisz_Click()
        {

        }

        private bool SprawdzCzyJestWSlowniku(string nazwa)
        {
            bool wyn = false;
            return wyn;
        }
        #endregion

        #region EventObsluga
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called with explicit names; CallerMemberName supplies the calling member's name only
        /// when none is passed.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
