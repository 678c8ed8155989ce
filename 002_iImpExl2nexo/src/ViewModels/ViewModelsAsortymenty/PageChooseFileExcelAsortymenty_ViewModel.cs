/*
 * Lets the user pick a spreadsheet file, map its columns to the fields of a record in a dialog,
 * read the mapped rows into a DataTable, and then write each row through
 * OperacjeNexoAsortymenty.ZapiszKartoteke on a background task while a progress bar tracks it. A
 * file must be chosen, or a stored profile loaded, and its mapping dialog accepted before editing,
 * saving or previewing have anything to work on. The chosen path is persisted to application
 * settings, and the dialog and the query builder read it back from there. Price-list and PW
 * dictionaries live as static members of PageSelectPropertyAsortymenty_ViewModel, and mapping
 * parameters live on PropertyMappingAsortymenty.Parametry, so they are shared outside this
 * instance. Mapping profiles are stored as JSON under the key "AP-" plus the file name and fetched
 * back through a stored procedure.
 */
using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.Models.ModelsAsortymenty;
using i_ImpExl2nexo.Views;
using i_ImpExl2nexo.Views.ViewsAsortymenty;
using i_ImpExl2Nexo;
using i_ImpExl2Nexo.Commands;
using InsERT;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using Microsoft.Win32;
using Newtonsoft.Json;
using NexoHelperClass.Core;
using Pomocne;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using Properties = i_ImpExl2Nexo.Properties;

namespace i_ImpExl2nexo.ViewModels.ViewModelsAsortymenty
{
    public class PageChooseFileExcelAsortymenty_ViewModel : INotifyPropertyChanged
    {

        #region Komendy

        public ICommand WybierzPlik { get; set; }
        public ICommand WyczyscPlik { get; set; }

        public ICommand WczytajProfil { get; set; }
        public ICommand EdytujMapowanie { get; set; }
        public ICommand ZobaczExcel { get; set; }
        public ICommand ZobaczLogi { get; set; }
        public ICommand ZapiszProfil { get; set; }
        public ICommand Wczytaj { get; set; }

        #endregion

        #region Pola
        /// <summary>
        /// Latest mapping dialog opened by Wybierz_Plik, whether it was accepted or not; the other
        /// command handlers use locals with the same name instead.
        /// </summary>
        PropertyMappingAsortymenty pm;
        /// <summary>
        /// Latest accepted mapping dialog. EdytujMapowanie_Click and ZapiszProfil_Click do nothing
        /// while it is null.
        /// </summary>
        PropertyMappingAsortymenty PM;

        private Visibility _vis1;
        private Visibility _vis2;

        private bool _pomijaj;
        private int _maxPB;
        private bool _trwa;
        private int _valuePB;
        private string _statusPB;
        private string _sciezka;

        private PropertyClassAsortymenty _pc;
        private DataTable _dt;

        /// <summary>
        /// One message per row that ZapiszKartoteke processed without throwing in the latest run;
        /// FinishAction replaces the list at the start of each run.
        /// </summary>
        List<string> logi = new List<string>();

        #endregion

        public PageChooseFileExcelAsortymenty_ViewModel()
        {

            // The setter also saves to settings, so this prompt text becomes the stored path until
            // a real file is chosen.
            this.SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";

            WybierzPlik = new RelayCommand(Wybierz_Plik);
            WyczyscPlik = new RelayCommand(Wyczysc_Plik);

            WczytajProfil = new RelayCommand(WczytajProfil_Click);
            EdytujMapowanie = new RelayCommand(EdytujMapowanie_Click);

            // The preview command runs radMapowanie_Click, and Wczytaj below starts the write
            // through FinishButton_Click.
            ZobaczExcel = new RelayCommand(radMapowanie_Click);
            ZobaczLogi = new RelayCommand(ZobaczLogi_Click);

            ZapiszProfil = new RelayCommand(ZapiszProfil_Click);

            Wczytaj = new RelayCommand(FinishButton_Click);

            // With Pomijaj true, ZapiszKartoteke receives false as its second argument.
            this.Pomijaj = true;
            this.TrwaWczytywanie = false;

            // Visibility1 is shown once a mapping is accepted; Visibility2 is shown when a load
            // starts or the progress reaches its maximum.
            this.Visibility1 = Visibility.Hidden;
            this.Visibility2 = Visibility.Hidden;
        }
        #region Właściwości

        #region Visibility 

        public Visibility Visibility1
        {
            get { return _vis1; }
            set
            {
                _vis1 = value;
                OnPropertyChanged("Visibility1");
            }
        }

        public Visibility Visibility2
        {
            get { return _vis2; }
            set
            {
                _vis2 = value;
                OnPropertyChanged("Visibility2");
            }
        }

        #endregion

        /// <summary>
        /// Raises no change notification. FinishAction passes its negation to ZapiszKartoteke.
        /// </summary>
        public bool Pomijaj
        {
            get
            {

                return _pomijaj;

            }
            set
            {
                _pomijaj = value;
            }
        }
        public int MaxProgressBar
        {
            get { return _maxPB; }
            set
            {
                _maxPB = value;
                OnPropertyChanged("MaxProgressBar");
            }
        }
        /// <summary>
        /// Guards against a second concurrent run. FinishButton_Click checks it, and FinishAction
        /// clears it on exit; the property raises no change notification.
        /// </summary>
        public bool TrwaWczytywanie
        {
            get { return _trwa; }
            set
            {
                _trwa = value;
            }
        }
        public int ValueProgressBar
        {
            get { return _valuePB; }
            set
            {
                _valuePB = value;
                // The value is compared with MaxProgressBar as it stands at this moment. With a
                // maximum of 5, the fifth increment shows Visibility2; with both at 0, as in
                // Wyczysc_Plik, it also matches and shows it.
                if (value == MaxProgressBar)
                {
                    this.Visibility2 = Visibility.Visible;
                }
                OnPropertyChanged("ValueProgressBar");
            }
        }
        public string StatusProgressBar
        {
            get { return _statusPB; }
            set
            {
                _statusPB = value;
                OnPropertyChanged("StatusProgressBar");
            }
        }
        public string SciezkaDoPliku
        {
            get
            {
                return _sciezka;
            }
            set
            {
                _sciezka = value;
                // Persisted on every set, including the prompt text. The mapping dialog and
                // WyciaganieDanychWgMapingu read this setting rather than _sciezka, so the path
                // must be set before they run.
                Properties.Settings.Default.SciezkaDoPliku = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("SciezkaDoPliku");
            }
        }
        /// <summary>
        /// Input of the query builder, replaced whenever a mapping dialog is accepted; it raises no
        /// change notification.
        /// </summary>
        public PropertyClassAsortymenty MappingColumns
        {
            get
            {
                return _pc;

            }
            set
            {
                _pc = value;
            }
        }
        /// <summary>
        /// Rows read for the current mapping, or null after a failed read; FinishAction and the
        /// preview window read it.
        /// </summary>
        public DataTable TablicaDanych
        {
            get
            {
                return _dt;

            }
            set
            {
                _dt = value;
            }
        }
        #endregion

        #region Metody

        #region Komendy 

        private void Wybierz_Plik(object obj)
        {
            try
            {
                // The license check comes first, then the connection check, and only then the file
                // dialog.
                if (Properties.Settings.Default.AktywnaLicencja)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {
                        string sciezka = WybierzSciezkePliku();
                        if (!string.IsNullOrEmpty(sciezka))
                        {
                            // Kept so the path can be restored if the mapping dialog is not
                            // accepted.
                            string poprzedniaSciezka = this.SciezkaDoPliku;
                            this.SciezkaDoPliku = sciezka;
                            // The shared dictionaries are cleared so the dialog for the new file
                            // does not start with the previous file's price-list and PW entries.
                            PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow = null;
                            PageSelectPropertyAsortymenty_ViewModel.SlownikPW = null;

                            // The dialog is given the path from settings, so the assignment to
                            // SciezkaDoPliku above must run first.
                            pm = new PropertyMappingAsortymenty(Properties.Settings.Default.SciezkaDoPliku);
                            pm.Owner = Application.Current.MainWindow;

                            pm.ShowDialog();


                            // When the dialog is closed without acceptance, PM, MappingColumns,
                            // TablicaDanych and the path keep their previous values.
                            if (pm.DialogResult != true)
                                this.SciezkaDoPliku = poprzedniaSciezka;
                            // A null result (no choice) and false both skip the update; only true
                            // replaces PM, the mapping and the data.
                            if (pm.DialogResult.HasValue)
                            {
                                if (pm.DialogResult.Value)
                                {
                                    PM = pm;
                                    this.Visibility1 = Visibility.Visible;
                                    this.MappingColumns = pm.PropertyMap;


                                    // Failures while reading the file propagate to the catches
                                    // below, and an OleDbException gets the offer to install the
                                    // driver.
                                    WyciaganieDanychWgMapingu();

                                }
                            }
                        }


                    }
                    else
                    {
                        MessageBox.Show("Brak połączenia se sferą nexo", "Sfera nexo", MessageBoxButton.OK, MessageBoxImage.Warning);

                    }
                }
                else
                {
                    MessageBox.Show("Brak aktywnej licencji !", "Licencja", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (System.Data.OleDb.OleDbException ex)
            {
                // Answering Yes leads to a second prompt in ZainstalujOLEDB before anything is
                // opened.
                if (MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message + "\n\nJeśli błąd pojawia się w momencie otwierania pliku Excel,\nzainstaluj biblioteki OLEDB.\n\nCzy chcesz to zrobić teraz?\n",
                    "Błąd odczytu pliku Excel", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    ZainstalujOLEDB();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message, "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void Wyczysc_Plik(object obj)
        {
            try
            {
                // Clears state shared with the property-selection page and the mapping dialog, not
                // just this instance.
                PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow = null;
                PageSelectPropertyAsortymenty_ViewModel.SlownikPW = null;
                PropertyMappingAsortymenty.Parametry = null;

                MappingColumns = null;
                this.MaxProgressBar = 0;
                // With MaxProgressBar already 0, this assignment matches the maximum and makes
                // Visibility2 visible, so the hide on the following lines must come after it.
                this.ValueProgressBar = 0;
                this.Visibility1 = Visibility.Hidden;
                this.Visibility2 = Visibility.Hidden;
                this.StatusProgressBar = "0/0";
                // Restores the prompt text, which the setter also writes to settings.
                this.SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";
            }
            catch
            { }
        }

        /// <summary>
        /// Reads the profile stored for the chosen file ("AP-" + file name) and opens the mapping
        /// dialog from it, as EdytujMapowanie_Click does. The sheet's columns are read from the
        /// chosen file, so the profile's path is replaced with it.
        /// </summary>
        private void WczytajProfil_Click(object obj)
        {
            try
            {
                if (Properties.Settings.Default.AktywnaLicencja)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {
                        string sciezka = WybierzSciezkePliku();
                        if (!string.IsNullOrEmpty(sciezka))
                        {
                            // The key uses only the file name. For example, C:\dane\lista.xlsx
                            // gives "AP-lista.xlsx", so files with the same name in different
                            // folders share one profile.
                            string json = PobierzProfil("AP-" + Path.GetFileName(sciezka));
                            // PobierzProfil returns an empty string both when no row exists and
                            // when the query fails, so both cases show this message.
                            if (string.IsNullOrEmpty(json))
                            {
                                MessageBox.Show("Brak zapisanego profilu dla pliku " + Path.GetFileName(sciezka), "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }

                            ProfilClassAsortymenty pc = Profil(json);
                            // The stored path may point elsewhere; the sheet's columns have to be
                            // read from the file just chosen.
                            pc.Parametry.SciezkaDoPliku = sciezka;

                            PropertyMappingAsortymenty pm = new PropertyMappingAsortymenty(pc);
                            pm.Owner = Application.Current.MainWindow;
                            pm.ShowDialog();

                            if (pm.DialogResult.HasValue)
                            {
                                if (pm.DialogResult.Value)
                                {
                                    // Set before WyciaganieDanychWgMapingu, which reads the path
                                    // from the settings.
                                    this.SciezkaDoPliku = sciezka;
                                    PM = pm;
                                    this.Visibility1 = Visibility.Visible;
                                    this.MappingColumns = pm.PropertyMap;

                                    WyciaganieDanychWgMapingu();
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Brak połączenia ze sferą nexo", "Sfera nexo", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    MessageBox.Show("Brak aktywnej licencji !", "Licencja", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd wczytania profilu:\n\n" + ex.Message, "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void EdytujMapowanie_Click(object obj)
        {
            try
            {
                // PM is set only after an accepted dialog, so this does nothing until a mapping
                // exists.
                if (PM != null)
                {
                    // Builds a profile from the current state. The later assignments of the static
                    // values decide what each field ends up holding.
                    ProfilClassAsortymenty pc = new ProfilClassAsortymenty();

                    pc.UstawieniaMapowania = MappingColumns;
                    pc.Parametry = new ParametryClassAsortymenty();
                    pc.Parametry = PropertyMappingAsortymenty.Parametry;
                    pc.SlownikCen = new Dictionary<string, CennikObject>();
                    pc.SlownikCen = PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow;
                    pc.SlownikPW = new Dictionary<string, PWObject>();
                    pc.SlownikPW = PageSelectPropertyAsortymenty_ViewModel.SlownikPW;


                    // This overload opens the dialog pre-filled from the profile instead of from a
                    // file path.
                    PropertyMappingAsortymenty pm = new PropertyMappingAsortymenty(pc);
                    pm.Owner = Application.Current.MainWindow;
                    pm.ShowDialog();


                    if (pm.DialogResult.HasValue)
                    {
                        if (pm.DialogResult.Value)
                        {
                            // The path is not touched here, so the data is re-read from the file
                            // already stored in settings.
                            PM = pm;
                            this.MappingColumns = pm.PropertyMap;
                            WyciaganieDanychWgMapingu();

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message, "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void radMapowanie_Click(object obj)
        {
            // Shows the rows from the last successful read.
            PodgladMapowania pm = new PodgladMapowania(TablicaDanych);
            pm.Owner = Application.Current.MainWindow;
            pm.ShowDialog();
        }

        private void ZobaczLogi_Click(object obj)
        {
            try
            {
                // Each log entry goes on its own line; an empty list yields an empty text.
                Logi pm = new Logi(String.Join("\n", logi.ToArray()));
                pm.Owner = Application.Current.MainWindow;
                pm.ShowDialog();
            }
            catch
            { }
        }

        private void ZainstalujOLEDB()
        {

            // Asks a second time before Process.Start opens the web address with the system's
            // default handler.
            if (MessageBox.Show("Brak biblioteki OLEDB \n Czy chcesz przejść do strony producenta i pobierać wymagany pakiet.", "Brak pakietu", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                System.Diagnostics.Process.Start("https://www.microsoft.com/en-us/download/details.aspx?id=13255");
            }
        }


        /// <summary>
        /// Stores the accepted mapping, built as EdytujMapowanie_Click builds it, as JSON under
        /// "AP-" + the file name.
        /// </summary>
        private void ZapiszProfil_Click(object obj)
        {
            try
            {
                // MappingColumns is checked too, because Wyczysc_Plik clears it without clearing
                // PM.
                if (PM != null && MappingColumns != null)
                {
                    ProfilClassAsortymenty pc = new ProfilClassAsortymenty();

                    pc.UstawieniaMapowania = MappingColumns;
                    pc.Parametry = PropertyMappingAsortymenty.Parametry;
                    pc.SlownikCen = PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow;
                    pc.SlownikPW = PageSelectPropertyAsortymenty_ViewModel.SlownikPW;

                    // The key is derived the same way WczytajProfil_Click derives it, so a saved
                    // profile is found again by the file name alone.
                    i_ImpExl2Nexo.Pomocne.Pomocne.ZapiszProfil("AP-" + Path.GetFileName(this.SciezkaDoPliku), JsonConvert.SerializeObject(pc));

                    MessageBox.Show("Zapisano profil dla pliku " + Path.GetFileName(this.SciezkaDoPliku), "Profil", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd zapisu profilu:\n\n" + ex.Message, "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private string WybierzSciezkePliku()
        {
            // Stays empty if the dialog is cancelled or anything throws, and callers treat an
            // empty result as "no file".
            string sciezkaFullName = "";
            try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();

                openFileDialog1.Filter = "Plik excel 97 (*.xls)|*.xls|Plik excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";

                // The dialog result is ignored; a cancelled dialog leaves FileName empty, which
                // the next check relies on.
                openFileDialog1.ShowDialog();

                if (!string.IsNullOrEmpty(openFileDialog1.FileName))
                {
                    // Normalizes the chosen name to an absolute path.
                    sciezkaFullName = Path.GetFullPath(openFileDialog1.FileName);
                }
            }
            catch
            { }
            return sciezkaFullName;
        }

        private string PobierzProfil(string nazwa_profilu)
        {
            string profil = "";
            try
            {
                // The user id is the first '|'-separated field of the decrypted setting. A
                // conversion failure lands in the empty catch, and the method then returns an
                // empty string.
                int Uzytkownik_ID = Convert.ToInt32(Szyfrowanie.Deszyfrujv2(Properties.Settings.Default.sUser).Split('|')[0]);

                // SqlConnection.Open throws on an already open connection, so any open state left
                // over from elsewhere is closed first.
                if (Properties.Settings.Default.sSqlConn.State == ConnectionState.Open) Properties.Settings.Default.sSqlConn.Close();
                // The reader needs an open connection; it is closed again below.
                Properties.Settings.Default.sSqlConn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Connection = Properties.Settings.Default.sSqlConn;
                    // The stored procedure receives the application name, the profile name and the
                    // user id, as added below.
                    cmd.CommandText = "[__i-sys_Pobierz_Parametr]";

                    SqlParameter param = new SqlParameter();
                    param.ParameterName = "@nazwa_app";
                    param.SqlDbType = SqlDbType.NVarChar;
                    param.Value = Properties.Settings.Default.Nazwa;
                    cmd.Parameters.Add(param);


                    param = new SqlParameter();
                    param.ParameterName = "@nazwa_profilu";
                    param.SqlDbType = SqlDbType.NVarChar;
                    param.Value = nazwa_profilu;
                    cmd.Parameters.Add(param);


                    param = new SqlParameter();
                    param.ParameterName = "@id_usera";
                    param.SqlDbType = SqlDbType.Int;
                    param.Value = Uzytkownik_ID;
                    cmd.Parameters.Add(param);

                    using (var reader = cmd.ExecuteReader())
                    {

                        if (reader.HasRows)
                        {
                            // Only the first row's Wartosc is used, even if the procedure returns
                            // more than one.
                            if (reader.Read())
                            {
                                profil = reader["Wartosc"].ToString();
                            }
                        }
                        reader.Close();
                    }
                }
                if (Properties.Settings.Default.sSqlConn.State == ConnectionState.Open) Properties.Settings.Default.sSqlConn.Close();
            }
            catch
            {

            }

            return profil;
        }

        private ProfilClassAsortymenty Profil(string json)
        {
            ProfilClassAsortymenty pr = null;
            try
            {
                // The catch only rethrows, so a malformed JSON string reaches the caller's catch
                // and shows its profile-error message.
                pr = JsonConvert.DeserializeObject<ProfilClassAsortymenty>(json);
            }
            catch (Exception)
            {
                throw;
            }
            return pr;
        }

        /// <summary>
        /// Builds the Excel SELECT from the mapping. Each non-empty property value is an Excel
        /// column name, aliased as the property name. A property P holding column C yields "[C] as
        /// [P]". On any failure TablicaDanych is emptied and the error goes to the caller.
        /// </summary>
        private void WyciaganieDanychWgMapingu()
        {

            try
            {

                // For example, with column A mapped to Nazwa and column C mapped to Symbol, the
                // result is "SELECT [A] as [Nazwa] , [C] as [Symbol]". index suppresses the comma
                // before the first column.
                string strSelect = "SELECT ";
                int index = 0;

                // Each public property of the mapping object is read by reflection; its value is
                // taken as the Excel column name and its own name as the alias.
                foreach (PropertyInfo prop in MappingColumns.GetType().GetProperties())
                {
                    string KolEXcele = string.Format(" as [{0}]", prop.Name);
                    string nazwNOW = string.Format("[{0}]", prop.GetValue(MappingColumns, null));
                    // The brackets are stripped before the emptiness test, so a null or empty
                    // value (formatted as "[]") adds no column.
                    if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                    {
                        strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                        index++;
                    }
                }

                // Each nested group has its own try. A failure drops only the rest of that group;
                // the columns already appended stay in the query.
                if (MappingColumns.DostawcaPodstawowy != null)
                {
                    try
                    {
                        foreach (PropertyInfo prop in MappingColumns.DostawcaPodstawowy.GetType().GetProperties())
                        {
                            string KolEXcele = string.Format(" as [{0}]", prop.Name);
                            string nazwNOW = string.Format("[{0}]", prop.GetValue(MappingColumns.DostawcaPodstawowy, null));
                            if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                            {
                                strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                                index++;
                            }
                        }
                    }
                    catch
                    { }
                }
                if (MappingColumns.Dostawca != null)
                {
                    try
                    {
                        foreach (PropertyInfo prop in MappingColumns.Dostawca.GetType().GetProperties())
                        {
                            string KolEXcele = string.Format(" as [{0}]", prop.Name);
                            string nazwNOW = string.Format("[{0}]", prop.GetValue(MappingColumns.Dostawca, null));
                            if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                            {
                                strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                                index++;
                            }
                        }
                    }
                    catch
                    { }
                }
                if (MappingColumns.Producent != null)
                {
                    try
                    {
                        foreach (PropertyInfo prop in MappingColumns.Producent.GetType().GetProperties())
                        {
                            string KolEXcele = string.Format(" as [{0}]", prop.Name);
                            string nazwNOW = string.Format("[{0}]", prop.GetValue(MappingColumns.Producent, null));
                            if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                            {
                                strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                                index++;
                            }
                        }
                    }
                    catch
                    { }
                }
                if (MappingColumns.Odbiorca != null)
                {
                    try
                    {
                        foreach (PropertyInfo prop in MappingColumns.Odbiorca.GetType().GetProperties())
                        {
                            string KolEXcele = string.Format(" as [{0}]", prop.Name);
                            string nazwNOW = string.Format("[{0}]", prop.GetValue(MappingColumns.Odbiorca, null));
                            if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                            {
                                strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                                index++;
                            }
                        }
                    }
                    catch
                    { }
                }
                if (MappingColumns.PodstawowaJednostka != null)
                {
                    try
                    {
                        foreach (PropertyInfo prop in MappingColumns.PodstawowaJednostka.GetType().GetProperties())
                        {
                            string KolEXcele = string.Format(" as [{0}]", prop.Name);
                            string nazwNOW = string.Format("[{0}]", prop.GetValue(MappingColumns.PodstawowaJednostka, null));
                            if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                            {
                                strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                                index++;
                            }
                        }
                    }
                    catch
                    { }
                }
                if (MappingColumns.DodatkowaJednostka != null)
                {
                    try
                    {
                        foreach (PropertyInfo prop in MappingColumns.DodatkowaJednostka.GetType().GetProperties())
                        {
                            string KolEXcele = string.Format(" as [{0}]", prop.Name);
                            string nazwNOW = string.Format("[{0}]", prop.GetValue(MappingColumns.DodatkowaJednostka, null));
                            if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                            {
                                strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                                index++;
                            }
                        }
                    }
                    catch
                    { }
                }


                // Price-list columns get the alias key_property. A key Detal whose Cena property
                // holds column B adds "[B] as [Detal_Cena]".
                if (PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow != null && PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow.Count > 0)
                {
                    try
                    {
                        for (int i = 0; i < PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow.Count; i++)
                        {
                            // Keys are taken by position, with the key list rebuilt on each pass.
                            string organizator_cen = PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow.Select(x => x.Key).ToList()[i];

                            foreach (System.Reflection.PropertyInfo prop in PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow[organizator_cen].GetType().GetProperties())
                            {
                                string KolEXcele = string.Format(" as [{0}_{1}]", organizator_cen, prop.Name);
                                string nazwNOW = string.Format("[{0}]", prop.GetValue(PageSelectPropertyAsortymenty_ViewModel.SlownikCennikow[organizator_cen]));
                                if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                                {
                                    strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                                    index++;
                                }
                            }
                        }
                    }
                    catch
                    { }
                }

                // This group has no inner try. An exception here ends the whole method and empties
                // TablicaDanych.
                if (PageSelectPropertyAsortymenty_ViewModel.SlownikPW != null && PageSelectPropertyAsortymenty_ViewModel.SlownikPW.Count > 0)
                {
                    for (int i = 0; i < PageSelectPropertyAsortymenty_ViewModel.SlownikPW.Count; i++)
                    {
                        string organizator_cen = PageSelectPropertyAsortymenty_ViewModel.SlownikPW.Select(x => x.Key).ToList()[i];

                        foreach (System.Reflection.PropertyInfo prop in PageSelectPropertyAsortymenty_ViewModel.SlownikPW[organizator_cen].GetType().GetProperties())
                        {
                            string KolEXcele = string.Format(" as [{0}_{1}]", organizator_cen, prop.Name);
                            string nazwNOW = string.Format("[{0}]", prop.GetValue(PageSelectPropertyAsortymenty_ViewModel.SlownikPW[organizator_cen]));
                            if (!string.IsNullOrEmpty(nazwNOW.Replace("[", "").Replace("]", "")))
                            {
                                strSelect += (index != 0) ? " , " + nazwNOW + KolEXcele : nazwNOW + KolEXcele;
                                index++;
                            }
                        }
                    }
                }
                DlaExcel du = new DlaExcel();


                // The query is passed to CzytajDane together with the connection string built from
                // the path stored in settings.
                TablicaDanych = du.CzytajDane(du.GetConnectionString(Properties.Settings.Default.SciezkaDoPliku), strSelect);
            }
            catch
            {
                // Nulls the previous data so that a failed read cannot leave rows from an older
                // mapping; the rethrow lets the command handler show the error.
                TablicaDanych = null;
                throw;
            }
        }
        #endregion

        public async void FinishButton_Click(object obj)
        {
            try
            {
                // A click during a run only shows a message.
                if (!TrwaWczytywanie)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {
                        // Set before the await, so a second click while the task is running sees
                        // true.
                        this.TrwaWczytywanie = true;
                        // FinishAction runs on a thread-pool thread and catches its own
                        // exceptions; the await returns when all rows are done or the run is
                        // stopped.
                        await Task.Run(() =>
                        {
                            FinishAction();
                        });
                    }
                    else
                    {
                        MessageBox.Show("Brak połączenia ze sferą nexo !", "Sfera nexo");

                    }
                }
                else
                {
                    MessageBox.Show("Trwa wczytywanie danych do nexo\nSpróbuj ponownie później", "Zapis do nexo");
                }
            }
            catch
            {

            }
        }

        private void FinishAction()
        {
            try
            {
                this.TrwaWczytywanie = true;
                // Counters are static on OperacjeNexoAsortymenty and are read back for the final
                // status line.
                OperacjeNexoAsortymenty.iIlePominieto = 0;
                OperacjeNexoAsortymenty.iIleWczytano = 0;
                logi = new List<string>();
                BinClass bc = new BinClass();
                // If no data was read, wb is null and wb.Rows throws; the outer catch reports it,
                // and the flag is still cleared at the end.
                DataTable wb = TablicaDanych;
                this.ValueProgressBar = 0;
                this.Visibility2 = Visibility.Visible;
                // In demo mode, 12 rows give a length of 5, and 3 rows give 3.
                int length = (Properties.Settings.Default.CzyDemo) ? Math.Min(5, wb.Rows.Count) : wb.Rows.Count;

                if (Properties.Settings.Default.CzyDemo)
                {
                    MessageBox.Show("Wersja demo ograniczona do 5 wierszy", "Licencja demo", MessageBoxButton.OK, MessageBoxImage.Warning);

                }
                this.MaxProgressBar = length;

                for (int i = 0; i < length; i++)
                {
                    string nieusp = "";
                    try
                    {
                        nieusp = "";

                        // Built from the value before the increment, for example "Wczytywanie 1 z
                        // 5" for the first row.
                        this.StatusProgressBar = "Wczytywanie " + (ValueProgressBar + 1).ToString() + " z " + this.MaxProgressBar;
                        // The message comes back through nieusp and is logged only if the call
                        // returns normally.
                        OperacjeNexoAsortymenty.ZapiszKartoteke(wb.Rows[i],!this.Pomijaj,out nieusp);
                       
                        this.ValueProgressBar++;
                        logi.Add(nieusp);
                    }
                    catch (Exception ex)
                    {
                        MessageBoxResult mbr = MessageBox.Show("Bład podczas wczytywania danych\n\n" + ex.Message + "\n\nCzy zatrzymać wczytywanie?", "Błąd", MessageBoxButton.YesNo, MessageBoxImage.Error);
                        // A failed row still advances the progress, so the bar reaches its maximum
                        // even when rows fail.
                        this.ValueProgressBar++;
                        if (mbr == MessageBoxResult.Yes)
                        {
                            // Stopping resets the progress to 0 before leaving the loop; the
                            // summary below is still written.
                            this.ValueProgressBar = 0;
                            break;

                        }
                    }

                }
                // The summary replaces the per-row status whether the loop finished or was
                // stopped.
                this.StatusProgressBar = "Wczytano: " + OperacjeNexoAsortymenty.iIleWczytano.ToString() + " Pominięto: " + OperacjeNexoAsortymenty.iIlePominieto.ToString();


            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd przy zapisywaniu danych do nexo\n" + ex.Message, "Bład ");

            }
            // Placed after the catch, so the flag is cleared after errors as well and a new run
            // can start.
            this.TrwaWczytywanie = false;
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every caller passes the property name explicitly, so the CallerMemberName default is
        /// never used.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion



        #endregion

    }
}
