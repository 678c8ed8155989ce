/*
 * Builds one tab per nexo price list (Cennik), each holding an empty RadPropertyGrid whose Tag is
 * a key made from the list's title. The tabs are published through TabLista, whose setter raises
 * PropertyChanged so a bound tab control can show them. Loading runs once, inside the constructor.
 * When the Sfera is not running or no price lists exist, TabLista stays null, and any exception
 * while loading propagates out of the constructor.
 */
using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.Views;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;
using NexoHelperClass.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.ViewModels
{
    public class UstawCenniki_ViewModel : INotifyPropertyChanged
    {
        #region Private Field
        /// <summary>
        /// Backing field for TabLista; null until loading finds at least one price list.
        /// </summary>
        List<RadTabItem> _listaTab = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Tabs are built synchronously before the constructor returns, so a failure in
        /// LadujZakladki surfaces as a constructor exception.
        /// </summary>
        public UstawCenniki_ViewModel(ref RadTabControl RTC)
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
                // Without a running Sfera nothing is queried and TabLista keeps its null value.
                if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                {
                    //wczytuje wszystkie cenniki
                    List<Cennik> lstCenniki = new List<Cennik>();
                    // ToList takes a snapshot of all price lists, so the loop below indexes a
                    // fixed list.
                    lstCenniki = NexoHelperClass.Core.NexoHelperClass.Sfera.PodajObiektTypu<InsERT.Moria.CennikiICeny.ICenniki>().Dane.Wszystkie().ToList();
                    if (lstCenniki != null && lstCenniki.Count > 0)
                    {
                        //jeżeli sa cenniki to wczytuje panele property grid
                        List<RadTabItem> lst = new List<RadTabItem>();
                        for (int i = 0; i < lstCenniki.Count; i++)
                        {
                            Cennik cennik = lstCenniki[i];
                            RadTabItem itm = new RadTabItem();
                            // The grid's Tag is the list title with spaces turned into underscores,
                            // e.g. "Cennik hurtowy" becomes "Cennik_hurtowy".
                            RadPropertyGrid rpg = new RadPropertyGrid();
                            //tworze nazwe na podstawie tytułu cennika
                            string stKeyName = cennik.Tytul.Replace(" ", "_"); ;

                            //Ustawienie stworzonej nazwy
                            rpg.Tag = stKeyName;
                            // The tab header shows the title as it is, while the grid's Tag holds
                            // the underscored key.
                            itm.Header = cennik.Tytul;
                            itm.Content = rpg;
                            lst.Add(itm);
                        }
                        if (lst.Count > 0)
                        {
                            // Assigning through the property rather than the field raises
                            // PropertyChanged for TabLista.
                            TabLista = lst;
                        }
                    }


                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void btnZapisz_Click()
        {

        }

        #endregion

        #region EventObsluga
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callers pass the property name explicitly; without an argument CallerMemberName fills in
        /// the calling member's name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
