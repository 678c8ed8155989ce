/*
 * Drives an Excel import into nexo. The user picks a file and accepts a column mapping in a
 * PropertyMappingRozrachunki dialog, and the mapped columns are read into TablicaDanych.
 * FinishButton_Click then passes each row to OperacjeNexoRozrachunki.ZapiszKartoteke on a worker
 * task while the progress properties report to the view. Mappings and their parameters can be
 * saved to and read from the database as JSON profiles. The commands share PM, MappingColumns,
 * TablicaDanych, the static PropertyMappingRozrachunki.Parametry and the file path kept in
 * application settings, so a mapping must be accepted before editing, saving or importing has data
 * to use.
 */
using DlaNexo_WPF.ViewModels.Commands;
using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.Models.ModelsRozrachunki;
using i_ImpExl2nexo.Views.ViewsRozrachunki;
using Newtonsoft.Json;
using Pomocne;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Properties = i_ImpExl2Nexo.Properties;

namespace i_ImpExl2nexo.ViewModels.ViewModelsRozrachunki
{
    public class PageChooseFileExcelRozrachunki_ViewModel : INotifyPropertyChanged
    {
        #region Private Field
        /// <summary>
        /// Working dialog created by Wybierz_Plik.
        /// </summary>
        private PropertyMappingRozrachunki pm;
        /// <summary>
        /// Last mapping dialog the user accepted; EdytujMapowanie_Click does nothing while it is
        /// null.
        /// </summary>
        private PropertyMappingRozrachunki PM;
        /// <summary>
        /// Visibility1 becomes visible once a mapping is accepted; Visibility2 becomes visible when
        /// an import starts or progress reaches its maximum.
        /// </summary>
        private Visibility _vis1;
        private Visibility _vis2;
        /// <summary>
        /// Passed to ZapiszKartoteke for every row; the constructor sets it to true.
        /// </summary>
        private bool _pomijaj = false;
        private int _maxPB = 0;
        /// <summary>
        /// Guards against starting a second import while one runs; it raises no PropertyChanged.
        /// </summary>
        private bool _trwa = false;
        private int _valuePB = 0;
        private string _statusPB;
        private string _sciezka;
        private PropertyClassRozrachunki _pc;
        private DataTable _dt;
        /// <summary>
        /// Log lines from the last import, one per row saved without an exception; replaced at the
        /// start of each run.
        /// </summary>
        private List<string> logi = new List<string>();
        #endregion

        #region Constructors
        public PageChooseFileExcelRozrachunki_ViewModel()
        {
            #region Inicjalzacja zmiennych
            // The setter also writes this placeholder into the saved settings, so after
            // construction the settings path holds this text rather than a file path.
            SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";
            #endregion
            #region Inicjacja Komend
            WybierzPlik = new RelayCommand(Wybierz_Plik);
            WyczyscPlik = new RelayCommand(Wyczysc_Plik);
            WczytajProfil = new RelayCommand(WczytajProfil_Click);
            EdytujMapowanie = new RelayCommand(EdytujMapowanie_Click);
            ZobaczExcel = new RelayCommand(radMapowanie_Click);
            ZobaczLogi = new RelayCommand(ZobaczLogi_Click);
            ZapiszProfil = new RelayCommand(ZapiszProfil_Click);
            Wczytaj = new RelayCommand(FinishButton_Click);
            #endregion
            #region Inicjacja wartosci

            // Pomijaj defaults to true and TrwaWczytywanie to false, so the first Wczytaj can
            // start an import.
            Pomijaj = true;
            TrwaWczytywanie = false;
            Visibility1 = Visibility.Hidden;
            Visibility2 = Visibility.Hidden;

            #endregion
        }
        #endregion
        #region Properties
        public ICommand WybierzPlik { get; set; }
        public ICommand WyczyscPlik { get; set; }
        public ICommand WczytajProfil { get; set; }
        public ICommand EdytujMapowanie { get; set; }
        public ICommand ZobaczExcel { get; set; }
        public ICommand ZobaczLogi { get; set; }
        public ICommand ZapiszProfil { get; set; }
        public ICommand Wczytaj { get; set; }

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
        /// <summary>
        /// Plain property without change notification; it is only read when calling
        /// ZapiszKartoteke.
        /// </summary>
        public bool Pomijaj
        {
            get { return _pomijaj; }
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
            get
            {
                return _valuePB;
            }
            set
            {
                _valuePB = value;
                // Reaching the maximum makes Visibility2 visible. For example, with MaxProgressBar
                // 120 the 120th increment shows it, and setting 0 while the maximum is 0 shows it
                // as well.
                if (value == MaxProgressBar)
                {

                    Visibility2 = Visibility.Visible;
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
                // Every assignment, including the placeholder text, is saved to application
                // settings at once; the mapping dialog in Wybierz_Plik and
                // WyciaganieDanychWgMapingu read the path from there, not from _sciezka.
                Properties.Settings.Default.SciezkaDoPliku = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("SciezkaDoPliku");
            }
        }
        /// <summary>
        /// Accepted column mapping; each property's value names a column in the Excel file, and
        /// null means no mapping has been accepted since the last clear.
        /// </summary>
        public PropertyClassRozrachunki MappingColumns
        {
            get { return _pc; }
            set
            {
                _pc = value;
            }
        }

        /// <summary>
        /// Rows read according to MappingColumns; set to null when a read fails.
        /// </summary>
        public DataTable TablicaDanych
        {
            get { return _dt; }
            set
            {
                _dt = value;
            }
        }
        #endregion

        #region Funkcje

        /// <summary>
        /// Opens the file picker and then the mapping dialog; only an accepted dialog replaces PM,
        /// the mapping and the data. It requires an active licence and a running Sfera.
        /// </summary>
        private void Wybierz_Plik(object obj)
        {
            try
            {
                if (Properties.Settings.Default.AktywnaLicencja)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {


                        string stSciezkaPliku = WybierzSciezkePliku();
                        // An empty result means the picker was cancelled or failed, and nothing
                        // changes.
                        if (!String.IsNullOrEmpty(stSciezkaPliku))
                        {
                            string stPoprzedniaSciezka = SciezkaDoPliku;
                            // The new path must be in settings before the dialog is created,
                            // because the dialog is given the settings value.
                            SciezkaDoPliku = stSciezkaPliku;

                            pm = new PropertyMappingRozrachunki(Properties.Settings.Default.SciezkaDoPliku);

                            pm.Owner = (ContentControl)System.Windows.Application.Current.MainWindow;
                            pm.ShowDialog();
                            // Cancelling or closing the dialog keeps the previous mapping, data
                            // and path.
                            if (pm.DialogResult != true)
                                SciezkaDoPliku = stPoprzedniaSciezka;
                            // Closing the dialog leaves DialogResult null, which this check treats
                            // the same as cancelling.
                            if (pm.DialogResult.HasValue)
                            {
                                if (pm.DialogResult.Value)
                                {
                                    PM = pm;
                                    Visibility1 = Visibility.Visible;
                                    MappingColumns = pm.PropertyMap;
                                    // The read uses the path already saved in settings; a read
                                    // error reaches the catches below after PM and MappingColumns
                                    // have already been replaced.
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
            catch (OleDbException ex)
            {
                // An OLE DB failure asks whether to install the OLE DB libraries; ZainstalujOLEDB
                // then asks once more before opening the download page.
                if (MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message + "\n\n" + "Jeśli błąd pojawia się w momencie otwierania pliku Excel,\nzainstaluj biblioteki OLEDB.\n\nCzy chcesz to zrobić teraz?\n",
                        "Błąd odczytu pliku Excel",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    ZainstalujOLEDB();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message,
                        "Błąd odczytu pliku Excel",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Resets the mapping, the progress and the path to their starting values.
        /// </summary>
        private void Wyczysc_Plik(object obj)
        {
            try
            {
                // Parametry is static and is read by EdytujMapowanie_Click and ZapiszProfil_Click,
                // so it is cleared together with the mapping.
                PropertyMappingRozrachunki.Parametry = null;
                MappingColumns = null;


                MaxProgressBar = 0;
                ValueProgressBar = 0;
                Visibility1 = Visibility.Hidden;
                // Hidden is set after ValueProgressBar = 0, because that assignment equals
                // MaxProgressBar 0 and makes Visibility2 visible.
                Visibility2 = Visibility.Hidden;
                StatusProgressBar = "0/0";
                SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";
            }
            catch
            { }
        }
        /// <summary>
        /// Same gates as Wybierz_Plik. The profile is read for the chosen file's name and opens the
        /// mapping dialog as EdytujMapowanie_Click does.
        /// </summary>
        private void WczytajProfil_Click(object obj)
        {
            try
            {
                if (Properties.Settings.Default.AktywnaLicencja)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {
                        string stSciezkaPliku = WybierzSciezkePliku();
                        if (!String.IsNullOrEmpty(stSciezkaPliku))
                        {
                            // Profiles are stored as "RP-" and the file's name, e.g.
                            // "RP-rozrachunki.xlsx".
                            string json = PobierzProfil("RP-" + Path.GetFileName(stSciezkaPliku));
                            // An empty string means either that no profile row was found or that
                            // reading the database failed.
                            if (String.IsNullOrEmpty(json))
                            {
                                MessageBox.Show("Brak zapisanego profilu dla pliku " + Path.GetFileName(stSciezkaPliku), "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }
                            // Deserialization errors are rethrown by Profil and reported by the
                            // catch below.
                            ProfilClassRozrachunki profil = Profil(json);
                            // The dialog reads the columns from the chosen file, not from the path
                            // saved with the profile.
                            profil.Parametry.SciezkaDoPliku = stSciezkaPliku;
                            PropertyMappingRozrachunki pm = new PropertyMappingRozrachunki(profil);

                            pm.Owner = (ContentControl)System.Windows.Application.Current.MainWindow;
                            pm.ShowDialog();
                            if (pm.DialogResult.HasValue)
                            {
                                if (pm.DialogResult.Value)
                                {
                                    // Unlike in Wybierz_Plik, the path is stored only after the
                                    // dialog is accepted, yet before WyciaganieDanychWgMapingu
                                    // reads it from settings.
                                    SciezkaDoPliku = stSciezkaPliku;
                                    PM = pm;
                                    Visibility1 = Visibility.Visible;
                                    MappingColumns = pm.PropertyMap;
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
            catch (Exception ex)
            {
                MessageBox.Show("Błąd wczytywania profilu:\n\n" + ex.Message, "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Reopens the mapping dialog with the current MappingColumns and the static Parametry,
        /// without choosing a file again; the path and settings are not changed.
        /// </summary>
        private void EdytujMapowanie_Click(object obj)
        {
            try
            {
                if (PM != null)
                {
                    ProfilClassRozrachunki profil = new ProfilClassRozrachunki();
                    profil.UstawieniaMapowania = MappingColumns;
                    profil.Parametry = new ParametryClassRozrachunki();
                    // The profile takes the parameters of the last dialog, which are held
                    // statically on PropertyMappingRozrachunki.
                    profil.Parametry = PropertyMappingRozrachunki.Parametry;
                    PropertyMappingRozrachunki pm = new PropertyMappingRozrachunki(profil);


                    pm.Owner = (ContentControl)System.Windows.Application.Current.MainWindow;
                    pm.ShowDialog();
                    if (pm.DialogResult.HasValue)
                    {
                        if (pm.DialogResult.Value)
                        {
                            PM = pm;
                            MappingColumns = pm.PropertyMap;
                            WyciaganieDanychWgMapingu();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message,
                        "Błąd odczytu pliku Excel",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
            }

        }
        /// <summary>
        /// Shows TablicaDanych in a preview window; a null table is passed on as it is.
        /// </summary>
        private void radMapowanie_Click(object obj)
        {
            new i_ImpExl2nexo.Views.PodgladMapowania(TablicaDanych)
            {
                Owner = (ContentControl)System.Windows.Application.Current.MainWindow
            }.ShowDialog();
        }
        private void ZobaczLogi_Click(object obj)
        {
            try
            {
                // Joins the log lines of the last import with line breaks; before any import the
                // window gets an empty string.
                new i_ImpExl2nexo.Views.Logi(String.Join("\n", logi.ToArray()))
                {
                    Owner = (ContentControl)System.Windows.Application.Current.MainWindow
                }.ShowDialog();
            }
            catch
            { }
        }
        /// <summary>
        /// Asks for confirmation and, if the user agrees, opens the vendor's download page with the
        /// system's default handler.
        /// </summary>
        private void ZainstalujOLEDB()
        {
            if (MessageBox.Show("Brak biblioteki OLEDB \n Czy chcesz przejść do strony producenta i pobierać wymagany pakiet.", "Brak pakietu", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                System.Diagnostics.Process.Start("https://www.microsoft.com/en-us/download/details.aspx?id=13255");
            }
        }
        /// <summary>
        /// Saves the accepted mapping with its parameters, built as EdytujMapowanie_Click builds
        /// them, as JSON in the nexo database under "RP-" and the file's name.
        /// </summary>
        private void ZapiszProfil_Click(object obj)
        {
            try
            {
                // Without an accepted mapping nothing is saved and no message is shown.
                if (MappingColumns != null)
                {
                    ProfilClassRozrachunki profil = new ProfilClassRozrachunki();
                    profil.UstawieniaMapowania = MappingColumns;
                    profil.Parametry = PropertyMappingRozrachunki.Parametry;
                    // The profile name uses only the file name, so files with the same name in
                    // different folders share one profile.
                    i_ImpExl2Nexo.Pomocne.Pomocne.ZapiszProfil("RP-" + Path.GetFileName(SciezkaDoPliku), JsonConvert.SerializeObject(profil));
                    MessageBox.Show("Zapisano profil dla pliku " + Path.GetFileName(SciezkaDoPliku), "Profil", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd zapisu profilu:\n\n" + ex.Message, "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Funkcja otwiera okienko z dialogiem wyboru
        /// zwraca sciezkę do pliku w sting
        /// </summary>
        /// <returns></returns>
        private string WybierzSciezkePliku()
        {
            string zwrot = "";
            try
            {
                // A cancelled picker leaves FileName empty, so the method returns an empty string;
                // any exception also gives an empty string.
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                // The filter offers .xls, .xlsx and all files; the first entry is selected by
                // default.
                openFileDialog.Filter = "Plik excel 97 (*.xls)|*.xls|Plik excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";

                // Display OpenFileDialog by calling ShowDialog method 
                openFileDialog.ShowDialog();
                // Get the selected file name
                if (!String.IsNullOrEmpty(openFileDialog.FileName))
                {
                    // GetFullPath turns the chosen name into an absolute path.
                    zwrot = Path.GetFullPath(openFileDialog.FileName);
                }
            }
            catch
            {

            }
            return zwrot;
        }

        /// <summary>
        /// Pobiera ustawienia profili z bazy
        /// </summary>
        /// <param name="nazwa_profilu"></param>
        /// <returns></returns>
        private string PobierzProfil(string nazwa_profilu)
        {
            string res = "";
            try
            {
                // The user id is the first '|'-separated part of the decrypted sUser setting; a
                // failed conversion lands in the empty catch and the method returns an empty
                // string.
                int id_user = Convert.ToInt32(Szyfrowanie.Deszyfrujv2(Properties.Settings.Default.sUser).Split('|')[0]);
                // The shared connection is closed first, so the Open call below does not fail on
                // an already open connection.
                if (Properties.Settings.Default.sSqlConn.State == System.Data.ConnectionState.Open)
                {
                    Properties.Settings.Default.sSqlConn.Close();
                }
                // ExecuteReader needs an open connection; it is closed again below.
                Properties.Settings.Default.sSqlConn.Open();
                using (SqlCommand sprCmd = new SqlCommand())
                {
                    // The stored procedure is looked up by application name, profile name and user
                    // id, so profiles are kept per user.
                    sprCmd.CommandType = System.Data.CommandType.StoredProcedure;
                    sprCmd.Connection = Properties.Settings.Default.sSqlConn;
                    sprCmd.CommandText = "[__i-sys_Pobierz_Parametr]";
                    SqlParameter prm = new SqlParameter();
                    prm.ParameterName = "@nazwa_app";
                    prm.SqlDbType = System.Data.SqlDbType.NVarChar;
                    prm.Value = Properties.Settings.Default.Nazwa;
                    sprCmd.Parameters.Add(prm);
                    prm = new SqlParameter();
                    prm.ParameterName = "@nazwa_profilu";
                    prm.SqlDbType = System.Data.SqlDbType.NVarChar;
                    prm.Value = nazwa_profilu;
                    sprCmd.Parameters.Add(prm);
                    prm = new SqlParameter();
                    prm.ParameterName = "@id_usera";
                    prm.SqlDbType = System.Data.SqlDbType.Int;
                    prm.Value = id_user;
                    sprCmd.Parameters.Add(prm);

                    using (SqlDataReader rdr = sprCmd.ExecuteReader())
                    {
                        // Only the first row's Wartosc is used; with no rows res stays empty.
                        if (rdr.HasRows && rdr.Read())
                        {
                            res = rdr["Wartosc"].ToString();
                        }
                        rdr.Close();
                    }
                }
                // Closed again so the shared connection is left closed after a successful read.
                if (Properties.Settings.Default.sSqlConn.State == System.Data.ConnectionState.Open)
                {
                    Properties.Settings.Default.sSqlConn.Close();
                }
            }
            catch
            {

            }
            return res;
        }
        /// <summary>
        /// funkcja deserializuje json
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private ProfilClassRozrachunki Profil(string json)
        {
            ProfilClassRozrachunki profil = null;
            try
            {
                // Errors are rethrown unchanged for the caller to report.
                profil = JsonConvert.DeserializeObject<ProfilClassRozrachunki>(json);

            }
            catch (Exception)
            {
                throw;
            }
            return profil;
        }
        /// <summary>
        /// Funkcja wyciaga dane wg mapingu i przypisuje jeje do datatable
        /// </summary>
        private void WyciaganieDanychWgMapingu()
        {
            try
            {
                // Builds the select list from the public properties of MappingColumns: each
                // non-empty value becomes [value] as [PropertyName]. For example, a property Kwota
                // mapped to column "Suma", with every other property empty, gives "SELECT [Suma]
                // as [Kwota]". A null value formats as "[]" and is skipped.
                string stQuery = "SELECT ";

                int iLiczba = 0;
                foreach (var pcProperty in MappingColumns.GetType().GetProperties())
                {
                    string stNazwa = String.Format(" as [{0}]", pcProperty.Name);
                    string stWartosc = String.Format("[{0}]", pcProperty.GetValue(MappingColumns, null)); ;
                    if (!String.IsNullOrEmpty((stWartosc.Replace("[", "").Replace("]", ""))))
                    {
                        // The first column has no leading comma; each later one is prefixed with "
                        // , ".
                        stQuery += (iLiczba == 0) ? stWartosc + stNazwa : " , " + stWartosc + stNazwa;
                        iLiczba += 1;
                    }
                }
                // The connection string is built from the path saved in settings, not from
                // _sciezka.
                DlaExcel de = new DlaExcel();
                // If reading fails, TablicaDanych is emptied and the error goes to the caller.
                TablicaDanych = de.CzytajDane(de.GetConnectionString(Properties.Settings.Default.SciezkaDoPliku), stQuery);
            }
            catch
            {
                TablicaDanych = null;
                throw;
            }
        }
        public async void FinishButton_Click(object obj)
        {

            try
            {
                // TrwaWczytywanie is set before the task starts, so a second click during an
                // import shows the in-progress message instead of starting another run.
                if (!TrwaWczytywanie)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {


                        TrwaWczytywanie = true;
                        // FinishAction runs on a thread-pool task; its own catches report errors,
                        // and it clears TrwaWczytywanie when it is done.
                        await Task.Run(() => { FinishAction(); });
                    }
                    else
                    {
                        MessageBox.Show("Brak połączenia ze sferą nexo !", "Sfera nexo");
                    }
                }
                else
                {
                    MessageBox.Show("Trwa wczytywanie danych do nexo\n" +
                "Spróbuj ponownie później", "Zapis do nexo");
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Tu się dzieje cyrk na punkcie wrzucania danych do nexo
        /// </summary>
        private void FinishAction()
        {
            try
            {

                TrwaWczytywanie = true;
                // The counters and the row number linia are static and are read for the summary
                // and the log, so they are reset before every run.
                OperacjeNexoRozrachunki.iIlePominieto = 0;
                OperacjeNexoRozrachunki.iIleWczytano = 0;
                OperacjeNexoRozrachunki.linia = 1;
                logi = new List<string>();

                BinClass _bin = new BinClass();
                // When no data has been read, dt is null and its first use throws into the outer
                // catch, which shows the error.
                DataTable dt = TablicaDanych;
                // The parameter list is computed once and passed to ZapiszKartoteke for every row.
                List<string> lstParametry = _bin.DajWartosciObiektuJakoListaString(MappingColumns);
                ValueProgressBar = 0;
                Visibility2 = Visibility.Visible;
                // Demo mode processes at most 5 rows; otherwise all rows are processed. E.g. with
                // 120 rows, 5 in demo and 120 otherwise; with 3 rows, 3 in both.
                int maxRows = Properties.Settings.Default.CzyDemo ? Math.Min(5, dt.Rows.Count) : dt.Rows.Count;
                if (Properties.Settings.Default.CzyDemo)
                {
                    System.Windows.MessageBox.Show("Wersja demo ograniczona do 5 wierszy", "Licencja demo", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                MaxProgressBar = maxRows;
                for (int r = 0; r < maxRows; r++)
                {
                    try
                    {
                        string stLog = "";
                        // The status shows the 1-based row number, e.g. "Wczytywanie 1 z 120"
                        // before the first row.
                        StatusProgressBar = "Wczytywanie " + (ValueProgressBar + 1) + " z " + MaxProgressBar;
                        OperacjeNexoRozrachunki.ZapiszKartoteke(dt.Rows[r], Pomijaj, lstParametry, out stLog);
                        // Advanced only after the row is saved; the last increment makes
                        // Visibility2 visible.
                        ValueProgressBar++;
                        // Only rows that did not throw add a log line.
                        logi.Add(stLog);
                    }
                    catch (Exception ex)
                    {
                        MessageBoxResult dg = MessageBox.Show("Bład podczas wczytywania danych" + "\n\n" +
                        ex.Message + "\n\n" +
                        "Czy zatrzymać wczytywanie?", "Błąd", MessageBoxButton.YesNo, MessageBoxImage.Error);
                        // A failed row still advances the progress; choosing Yes resets it to 0
                        // and stops the loop, while No goes on with the next row.
                        ValueProgressBar++;
                        if (dg == MessageBoxResult.Yes)
                        {
                            ValueProgressBar = 0;
                            break;
                        }
                    }
                }
                // The summary reads the static counters that were reset at the start of this run.
                StatusProgressBar = "Wczytano: " + OperacjeNexoRozrachunki.iIleWczytano.ToString() + " Pominięto: " + OperacjeNexoRozrachunki.iIlePominieto.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd przy zapisywaniu danych do nexo" + "\n" + ex.Message, "Bład ");
            }

            // Cleared after both a finished run and a caught error, so the next click can start a
            // new import.
            TrwaWczytywanie = false;
        }
        #endregion

        #region EventObsluga
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called with explicit names; CallerMemberName supplies the calling member's name only
        /// when none is passed.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

}
