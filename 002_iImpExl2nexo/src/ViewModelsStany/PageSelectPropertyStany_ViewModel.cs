/*
 * Drives the column-mapping page of a stock-level import: it reads the header row of an Excel file
 * and builds a PropertyClassStany that links each field to a header name. One constructor starts
 * from a file path and maps automatically. The other starts from a saved profile and restores its
 * stored mapping. Setting ListaKolumnExcel also fills the static ListaKolumn and resets the
 * mapping to empty. UstawMapowanie reads only that static list, so columns must be loaded before
 * any mapping is built. Commands let the view re-run auto-mapping, clear the mapping or close.
 */
using DlaNexo_WPF.ViewModels.Commands;
using i_ImpExl2nexo.ModelsStany;
using i_ImpExl2Nexo.Properties;
using i_ImpExl2nexo.ViewsStany;
using Pomocne;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.ViewModelsStany
{
  public class PageSelectPropertyStany_ViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Set only by the profile constructor; while null, UstawMapowanie takes its search-key flags
    /// from Settings.Default instead.
    /// </summary>
    private ParametryClassStany parametry;
    private RadWizard WP;
    private RadPropertyGrid RPG;
    private PropertyClassStany propertyClass;
    private List<string> _listColumns;

    /// <summary>
    /// Path-based start: parametry stays null, so auto-mapping uses the application settings flags.
    /// </summary>
    public PageSelectPropertyStany_ViewModel(
      string filepath,
      ref RadPropertyGrid rpg,
      Action close)
    {
      this.RPG = rpg;
      this.Close = close;
      this.Mapuj = new RelayCommand(this.SaveAndClose);
      this.AutoMapuj = new RelayCommand(this.AutoMapuj_Click);
      this.UsunMapuj = new RelayCommand(this.UsunMapuj_Click);
      this.UstawCenniki = new RelayCommand(this.UstawCenniki_Click);
      this.UstawPW = new RelayCommand(this.UstawPW_Click);
      this.ZaladujListeKolumn(filepath);
      this.UstawMapowanie();
    }

    public PageSelectPropertyStany_ViewModel(
      ProfilClassStany PC,
      ref RadPropertyGrid rpg,
      Action close)
    {
      this.RPG = rpg;
      this.Close = close;
      this.Mapuj = new RelayCommand(this.SaveAndClose);
      this.AutoMapuj = new RelayCommand(this.AutoMapuj_Click);
      this.UsunMapuj = new RelayCommand(this.UsunMapuj_Click);
      this.UstawCenniki = new RelayCommand(this.UstawCenniki_Click);
      this.UstawPW = new RelayCommand(this.UstawPW_Click);
      this.parametry = PC.Parametry;
      // Loading columns resets PropertyObject through the ListaKolumnExcel setter, so the saved
      // mapping must be assigned afterwards or it would be wiped.
      this.ZaladujListeKolumn(PC.Parametry.SciezkaDoPliku);
      this.PropertyObject = PC.UstawieniaMapowania;
    }

    private Action Close { get; set; }

    public PropertyClassStany PropertyObject
    {
      get => this.propertyClass;
      set
      {
        this.propertyClass = value;
        this.OnPropertyChanged("PropertyObject");
      }
    }

    /// <summary>
    /// Every new column list discards the current mapping and publishes the list to the static
    /// ListaKolumn.
    /// </summary>
    public List<string> ListaKolumnExcel
    {
      get => this._listColumns;
      set
      {
        this._listColumns = value;
        PageSelectPropertyStany_ViewModel.ListaKolumn = value;
        PropertyObject = new PropertyClassStany();
        this.OnPropertyChanged("ListaKolumnExcel");
      }
    }

    /// <summary>
    /// Static, so all instances share it and the most recently loaded file's headers are used by
    /// any UstawMapowanie call.
    /// </summary>
    public static List<string> ListaKolumn { get; set; }

    public PageFinishStany Strona3 { get; set; }

    public ICommand Mapuj { get; set; }

    public ICommand AutoMapuj { get; set; }

    public ICommand UsunMapuj { get; set; }

    public ICommand UstawCenniki { get; set; }

    public ICommand UstawPW { get; set; }

    /// <summary>
    /// Uses only the first table's column names; a null DataSet leaves the current list and mapping
    /// untouched, and any failure is rethrown as a plain Exception with the same message.
    /// </summary>
    private void ZaladujListeKolumn(string filepath)
    {
      try
      {
        DlaExcel dlaExcel = new DlaExcel();
        string connectionString = dlaExcel.GetConnectionString(filepath);
        DataSet dataSet = dlaExcel.CzytajKolumnyExcel(connectionString);
        if (dataSet == null)
          return;
        DataColumnCollection columns = dataSet.Tables[0].Columns;
        // The leading blank entry lets a field stay unmapped; headers Symbol and Stan give the
        // list "", "Symbol", "Stan".
        List<string> stringList = new List<string>() { "" };
        for (int index = 0; index < columns.Count; ++index)
          stringList.Add(columns[index].ColumnName);
        this.ListaKolumnExcel = stringList;
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
    }

    private void SetpageFinishStany(object obj)
    {
      try
      {
        // Removes an existing finish page before adding a new one, so the wizard holds one fresh
        // copy instead of duplicates.
        if (this.Strona3 != null)
        {
          this.WP.WizardPages.Remove(this.Strona3);
          this.Strona3 = new PageFinishStany(ref RPG, ref WP);
          this.WP.WizardPages.Add(this.Strona3);
        }
        else
        {
          this.Strona3 = new PageFinishStany(ref RPG, ref WP);
          this.WP.WizardPages.Add(this.Strona3);
        }
      }
      catch
      {
      }
    }

    private void SaveAndClose(object obj)
    {
      try
      {
        // Saving is only the Close callback from the constructor; its exceptions are swallowed.
        this.Close();
      }
      catch
      {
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
        this.UstawMapowanie();
      }
      catch
      {
      }
    }

    private void UsunMapuj_Click(object obj)
    {
      try
      {
        // A fresh empty mapping replaces the old one and raises PropertyChanged, so the grid
        // clears.
        this.PropertyObject = new PropertyClassStany();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Headers match case-insensitively by exact text, and the original casing is stored. With
    /// columns "", "SYMBOL", "Stan", "JM" and the symbol flag set, WyszukiwaniePo and Symbol become
    /// "SYMBOL", Stan "Stan" and JednostkaMiary "JM". If ListaKolumn is null, the first query
    /// throws inside the try and the previous mapping stays.
    /// </summary>
    private void UstawMapowanie()
    {
      try
      {
        PropertyClassStany propertyClassStany = new PropertyClassStany();
        // Only the first enabled flag, in the order symbol, name, barcode, is considered. If the
        // symbol flag is on but no symbol column exists, the search key stays empty rather than
        // falling back to name.
        if (this.parametry != null ? this.parametry.WyszukajPoSymbolu : Settings.Default.WyszykujPoSymbolu)
        {
          if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
            propertyClassStany.WyszukiwaniePo = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
        }
        else if (this.parametry != null ? this.parametry.WyszukujPoNazwie : Settings.Default.WyszykujPoNazwie)
        {
          // The barcode branch below tests its flag and the column together, unlike the symbol and
          // name branches.
          if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault() != null)
            propertyClassStany.WyszukiwaniePo = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault();
        }
        else if ((this.parametry != null ? this.parametry.WyszykujPoPodstawowymKodzieKreskowym : Settings.Default.WyszykujPoPodstawowymKodzieKreskowym) && PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "kod kreskowy").FirstOrDefault() != null)
          propertyClassStany.WyszukiwaniePo = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "kod kreskowy").FirstOrDefault();
        // Field mappings are filled independently of the search key, so a column can serve both
        // roles.
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "magazyn").FirstOrDefault() != null)
          propertyClassStany.Magazyn = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "magazyn").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault() != null)
          propertyClassStany.Symbol = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "symbol").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault() != null)
          propertyClassStany.Nazwa = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "nazwa").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "kod kreskowy").FirstOrDefault() != null)
          propertyClassStany.KodKreskowy = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "kod kreskowy").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "stan").FirstOrDefault() != null)
          propertyClassStany.Stan = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "stan").FirstOrDefault();
        // The unit accepts any of three header spellings; with several present, the first in
        // column order wins.
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "j.m." || x.ToLower() == "j#m#" || x.ToLower() == "jm").FirstOrDefault() != null)
          propertyClassStany.JednostkaMiary = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "j.m." || x.ToLower() == "j#m#" || x.ToLower() == "jm").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "cena magazynowa").FirstOrDefault() != null)
          propertyClassStany.CenaMagazynowa = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "cena magazynowa").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "wartość magazynowa").FirstOrDefault() != null)
          propertyClassStany.WartoscMagazynowa = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "wartość magazynowa").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "kod dostawy").FirstOrDefault() != null)
          propertyClassStany.KodDostawy = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "kod dostawy").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "termin ważności").FirstOrDefault() != null)
          propertyClassStany.TerminWaznosci = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "termin ważności").FirstOrDefault();
        if (PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault() != null)
          propertyClassStany.OpisDostawy = PageSelectPropertyStany_ViewModel.ListaKolumn.Where(x => x.ToLower() == "opis dostawy").FirstOrDefault();
        // A single assignment at the end raises one change notification after all fields are set.
        this.PropertyObject = propertyClassStany;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Strona3 must already exist. In this class it is created only by SetpageFinishStany or set
    /// through its public setter.
    /// </summary>
    public void FinishClick() => this.Strona3.FinishClick();

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      // The handler is copied to a local so an unsubscribe between the null check and the call
      // cannot leave it null.
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
