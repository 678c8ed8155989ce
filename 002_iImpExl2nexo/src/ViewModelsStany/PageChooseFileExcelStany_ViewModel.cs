/*
 * Runs the page where a stock Excel file is chosen, mapped to nexo fields and written to nexo. A
 * file is picked either directly or through a profile stored in the database. The
 * PropertyMappingStany dialog is then shown, and once it is accepted the mapped columns are read
 * from the file into TablicaDanych. The load command runs FinishAction on a worker task, which
 * passes the table and this instance to OperacjeNexoStany.ZapiszStan and reports through the bound
 * progress properties and the logi list. The file path lives in user settings, which the reading
 * steps read back. The static PropertyMappingStany.Parametry carries the dialog parameters into
 * editing and profile saving.
 */
using DlaNexo_WPF.ViewModels.Commands;
using i_ImpExl2Nexo;
using i_ImpExl2nexo.ModelsStany;
using i_ImpExl2nexo.ViewsStany;
using Microsoft.Win32;
using Newtonsoft.Json;
using Pomocne;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Properties = i_ImpExl2Nexo.Properties;

namespace i_ImpExl2nexo.ViewModelsStany
{
    public class PageChooseFileExcelStany_ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Passed unchanged to OperacjeNexoStany.ZapiszStan as its last argument on every load.
        /// </summary>
        public string typ = "PageChooseFileExcel";
        /// <summary>
        /// Holds the lines that ZobaczLogi shows. FinishAction replaces it with a new list at each
        /// load, and both AktualizujStatus and the log string returned by ZapiszStan are appended
        /// to it.
        /// </summary>
        List<string> logi = new List<string>();
        #region INotifyProperty
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        ICommand _WybierzPlik { get; set; }
        ICommand _WyczyscPlik { get; set; }
        ICommand _ZobaczExcel { get; set; }
        ICommand _ZobaczLogi { get; set; }
        ICommand _Wczytaj { get; set; }
        ICommand _WczytajProfil { get; set; }
        ICommand _EdytujMapowanie { get; set; }
        ICommand _ZapiszProfil { get; set; }

        /// <summary>
        /// pm keeps the last dialog opened by Wybierz_Plik, whether it was accepted or not. PM is
        /// set only from an accepted dialog, and a non-null PM is what lets EdytujMapowanie_Click
        /// do anything.
        /// </summary>
        PropertyMappingStany pm;
        PropertyMappingStany PM;
        public ICommand WybierzPlik
        {
            get
            { return _WybierzPlik; }
            set
            { _WybierzPlik = value; }
        }
        public ICommand WyczyscPlik
        {
            get
            { return _WyczyscPlik; }
            set
            { _WyczyscPlik = value; }
        }
        public ICommand WczytajProfil
        {
            get
            { return _WczytajProfil; }
            set
            { _WczytajProfil = value; }
        }
        public ICommand EdytujMapowanie
        {
            get
            { return _EdytujMapowanie; }
            set
            { _EdytujMapowanie = value; }
        }
        public ICommand ZobaczExcel
        {
            get
            { return _ZobaczExcel; }
            set
            { _ZobaczExcel = value; }
        }
        public ICommand ZobaczLogi
        {
            get
            { return _ZobaczLogi; }
            set
            { _ZobaczLogi = value; }
        }
        public ICommand ZapiszProfil
        {
            get
            { return _ZapiszProfil; }
            set
            { _ZapiszProfil = value; }
        }
        public ICommand Wczytaj
        {
            get
            {
                return _Wczytaj;
            }
            set
            {
                _Wczytaj = value;
            }
        }

        Visibility _vis1 { get; set; }
        Visibility _vis2 { get; set; }
        bool _pomijaj { get; set; }
        int _maxPB { get; set; }
        bool _trwa { get; set; }
        int _valuePB { get; set; }
        string _statusPB { get; set; }
        string _sciezka { get; set; }
        PropertyClassStany _pc { get; set; }
        DataTable _dt { get; set; }


        /// <summary>
        /// Visibility1 is shown once a mapping is accepted and hidden by Wyczysc_Plik. Visibility2
        /// is shown when a load starts or when ValueProgressBar reaches MaxProgressBar.
        /// </summary>
        public Visibility Visibility1
        {
            get { return _vis1; }
            set
            {
                _vis1 = value;
                OnPropertyChanged(nameof(Visibility1));
            }
        }
        public Visibility Visibility2
        {
            get { return _vis2; }
            set
            {
                _vis2 = value;
                OnPropertyChanged(nameof(Visibility2));
            }
        }
        /// <summary>
        /// Defaults to true and is handed to ZapiszStan on every load.
        /// </summary>
        public bool Pomijaj
        {
            get { return _pomijaj; }
            set { _pomijaj = value; }
        }
        public int MaxProgressBar
        {
            get
            {
                return _maxPB;
            }
            set
            {
                _maxPB = value;
                OnPropertyChanged(nameof(MaxProgressBar));
            }
        }
        /// <summary>
        /// Blocks a second load while one runs. It raises no change notification, so bound controls
        /// are not told when it changes.
        /// </summary>
        public bool TrwaWczytywanie
        {
            get { return _trwa; }
            set { _trwa = value; }
        }
        /// <summary>
        /// Reaching MaxProgressBar shows Visibility2 before notifying: with MaxProgressBar 3, the
        /// third AktualizujStatus call sets 3 and shows it. The test is equality, so setting 0
        /// while the maximum is 0 shows it as well.
        /// </summary>
        public int ValueProgressBar
        {
            get
            { return _valuePB; }
            set
            {
                _valuePB = value;
                if (value == MaxProgressBar)
                {
                    Visibility2 = Visibility.Visible;
                }
                OnPropertyChanged(nameof(ValueProgressBar));
            }
        }
        public string StatusProgressBar
        {
            get
            { return _statusPB; }
            set
            {
                _statusPB = value;

                OnPropertyChanged(nameof(StatusProgressBar));

            }
        }
        /// <summary>
        /// Every assignment, the prompt text included, is saved to user settings at once; the rest
        /// of this class, but for the profile name, reads the path back from settings.
        /// </summary>
        public string SciezkaDoPliku
        {
            get
            {
                return _sciezka;
            }
            set
            {
                _sciezka = value;
                Properties.Settings.Default.SciezkaDoPliku = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged(nameof(SciezkaDoPliku));
            }
        }
        /// <summary>
        /// Null until a mapping dialog is accepted, and again after Wyczysc_Plik.
        /// ZapiszProfil_Click checks for null, but WyciaganieDanychWgMapingu and FinishAction
        /// assume it is set.
        /// </summary>
        public PropertyClassStany MappingColumns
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
        /// Rows read from the file, with columns named after the mapping properties. Null after a
        /// failed read.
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

        /// <summary>
        /// Setting the prompt text through SciezkaDoPliku also writes it to settings, so a path
        /// left from an earlier session is overwritten as soon as the page is built.
        /// </summary>
        public PageChooseFileExcelStany_ViewModel()
        {
            SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";
            WybierzPlik = new RelayCommand(Wybierz_Plik);
            WyczyscPlik = new RelayCommand(Wyczysc_Plik);
            WczytajProfil = new RelayCommand(WczytajProfil_Click);
            EdytujMapowanie = new RelayCommand(EdytujMapowanie_Click);
            ZobaczExcel = new RelayCommand(radMapowanie_Click);
            ZobaczLogi = new RelayCommand(ZobaczLogi_Click);
            ZapiszProfil = new RelayCommand(ZapiszProfil_Click);
            Wczytaj = new RelayCommand(FinishButton_Click);
            Pomijaj = true;
            TrwaWczytywanie = false;
            Visibility1 = Visibility.Hidden;
            Visibility2 = Visibility.Hidden;
        }
        /// <summary>
        /// Requires both the active-licence flag in settings and a running nexo sphere before any
        /// dialog opens; otherwise it only shows a warning.
        /// </summary>
        private void Wybierz_Plik(object obj)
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
                            string poprzedniaSciezka = SciezkaDoPliku;
                            // The path has to be in settings before the dialog is built, because
                            // the next line hands PropertyMappingStany the settings value and not
                            // the local variable.
                            SciezkaDoPliku = sciezka;

                            pm = new PropertyMappingStany(Properties.Settings.Default.SciezkaDoPliku);
                            pm.Owner = (ContentControl)Application.Current.MainWindow;
                            pm.ShowDialog();
                            // A dialog closed without OK puts the previous path back.
                            if (pm.DialogResult != true)
                                SciezkaDoPliku = poprzedniaSciezka;
                            // Only an OK result adopts the dialog: its mapping becomes
                            // MappingColumns and the file is read at once, so a read error lands
                            // in the catches below.
                            if (pm.DialogResult != null)
                            {
                                if ((bool)pm.DialogResult)
                                {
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
            catch (OleDbException ex)
            {
                // An OleDbException, for example one raised while opening the workbook, leads to
                // an offer to fetch the driver. Any other failure only shows its message.
                if (MessageBox.Show($"Błąd odczytu pliku Excel:\n\n{ex.Message}\n\nJeśli błąd pojawia się w momencie otwierania pliku Excel,\nzainstaluj biblioteki OLEDB.\n\nCzy chcesz to zrobić teraz?\n", "Błąd odczytu pliku Excel", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {

                    ZainstalujOLEDB();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Błąd odczytu pliku Excel:\n\n{ex.Message}", "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Returns the page to its starting state and also clears the static dialog parameters. PM
        /// is left as it was.
        /// </summary>
        private void Wyczysc_Plik(object obj)
        {



            try
            {
                PropertyMappingStany.Parametry = null;
                MappingColumns = null;
                MaxProgressBar = 0;
                ValueProgressBar = 0;
                Visibility1 = Visibility.Hidden;
                // This must follow ValueProgressBar = 0: with MaxProgressBar already 0, that
                // setter has just made Visibility2 visible.
                Visibility2 = Visibility.Hidden;
                StatusProgressBar = $"0/0";
                SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";

            }
            catch
            {

            }
        }
        /// <summary>
        /// Te same warunki co Wybierz_Plik; profil zapisany dla nazwy wybranego pliku otwiera okno mapowania
        /// jak EdytujMapowanie, a po akceptacji wczytuje dane z tego pliku.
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
                            // Profiles are keyed by "SP-" plus the bare file name, the same key
                            // ZapiszProfil_Click writes. An empty result covers both a missing
                            // profile and a failed lookup, since PobierzProfil swallows its
                            // errors.
                            string json = PobierzProfil("SP-" + Path.GetFileName(sciezka));
                            if (string.IsNullOrEmpty(json))
                            {
                                MessageBox.Show($"Brak zapisanego profilu dla pliku {Path.GetFileName(sciezka)}", "Profil", MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                            // Invalid JSON throws out of Profil and reaches the catch below as a
                            // profile error.
                            ProfilClassStany profil = Profil(json);
                            // Okno mapowania czyta kolumny arkusza z pliku wskazanego w parametrach profilu.
                            profil.Parametry.SciezkaDoPliku = sciezka;
                            PropertyMappingStany pm = new PropertyMappingStany(profil);
                            pm.Owner = (ContentControl)Application.Current.MainWindow;
                            pm.ShowDialog();
                            if (pm.DialogResult != null)
                            {
                                if ((bool)pm.DialogResult)
                                {
                                    // Unlike Wybierz_Plik, the path is stored only after the
                                    // mapping is accepted, so cancelling leaves the previous path
                                    // in place.
                                    SciezkaDoPliku = sciezka;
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
                MessageBox.Show($"Błąd wczytania profilu:\n\n{ex.Message}", "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Rebuilds a profile from the current MappingColumns and the static
        /// PropertyMappingStany.Parametry and reopens the dialog with it. On OK the new mapping
        /// replaces the old one and the file named in settings is read again.
        /// </summary>
        private void EdytujMapowanie_Click(object obj)
        {
            try
            {
                if (PM != null)//poprzednio wybrany plik i ma jakieś mapowanie
                {


                    ProfilClassStany profil = new ProfilClassStany();
                    profil.UstawieniaMapowania = MappingColumns;
                    profil.Parametry = new ParametryClassStany();
                    profil.Parametry = PropertyMappingStany.Parametry;
                    PropertyMappingStany pm = new PropertyMappingStany(profil);
                    pm.Owner = (ContentControl)Application.Current.MainWindow;
                    pm.ShowDialog();
                    if (pm.DialogResult != null)
                    {
                        if ((bool)pm.DialogResult)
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
                MessageBox.Show($"Błąd odczytu pliku Excel:\n\n{ex.Message}", "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Shows TablicaDanych as it stands, which is null before any mapping is read and after a
        /// failed read.
        /// </summary>
        private void radMapowanie_Click(object obj)
        {

            Views.PodgladMapowania view = new Views.PodgladMapowania(TablicaDanych);
            view.Owner = (ContentControl)Application.Current.MainWindow;
            view.ShowDialog();

        }
        /// <summary>
        /// Joins the log lines with newlines. Any error while opening the window is ignored.
        /// </summary>
        private void ZobaczLogi_Click(object obj)
        {
            try
            {
                Views.Logi logi = new Views.Logi(string.Join("\n", this.logi.ToArray()));
                logi.Owner = (ContentControl)Application.Current.MainWindow;
                logi.ShowDialog();
            }
            catch (Exception)
            {

            }
        }
        #region "inne"
        /// <summary>
        /// brak pakietu biblioteki OLEDB - pytaj czy przejść na stronę producenta i instalować
        /// </summary>
        private void ZainstalujOLEDB()
        {
            if (MessageBox.Show("Brak biblioteki OLEDB \n Czy chcesz przejść do strony producenta i pobierać wymagany pakiet.", "Brak pakietu", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Process.Start("https://www.microsoft.com/en-us/download/details.aspx?id=13255");
            }
        }

        /// <summary>
        /// Zapisuje w bazie nexo przyjęte mapowanie z parametrami jako profil "SP-" + nazwa pliku Excel.
        /// </summary>
        private void ZapiszProfil_Click(object obj)
        {
            try
            {
                // Without an accepted mapping, nothing is saved and no message appears.
                if (MappingColumns != null)
                {
                    ProfilClassStany profil = new ProfilClassStany();
                    profil.UstawieniaMapowania = MappingColumns;
                    profil.Parametry = PropertyMappingStany.Parametry;
                    // Only the file name counts, so same-named files in different folders share
                    // one profile: C:\a\stany.xlsx and D:\b\stany.xlsx both give SP-stany.xlsx.
                    string nazwa = "SP-" + Path.GetFileName(SciezkaDoPliku);
                    i_ImpExl2Nexo.Pomocne.Pomocne.ZapiszProfil(nazwa, JsonConvert.SerializeObject(profil));
                    MessageBox.Show($"Zapisano profil {nazwa}", "Profil", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Błąd zapisu profilu:\n\n{ex.Message}", "Profil", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Returns the full path of the chosen file. It returns an empty string when the dialog is
        /// cancelled or throws, and callers then do nothing.
        /// </summary>
        string WybierzSciezkePliku()
        {

            string filename = "";
            try
            {
                // Create OpenFileDialog 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                // Set filter for file extension 
                dlg.Filter = "Plik excel 97 (*.xls)|*.xls|Plik excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";
                // Display OpenFileDialog by calling ShowDialog method 

                dlg.ShowDialog();
                if (!string.IsNullOrEmpty(dlg.FileName))
                {
                    filename = Path.GetFullPath(dlg.FileName);
                }
            }
            catch
            {

            }
            return filename;
        }
        string PobierzProfil(string nazwa_profilu)
        {
            string wynik = "";
            try
            {
                // The stored user setting is decrypted and split on '|'. Its first part must parse
                // as an integer user id, or the catch returns an empty result.
                string[] id_user = Pomocne.Szyfrowanie.Deszyfrujv2(Properties.Settings.Default.sUser).Split('|');
                int id_usera = Convert.ToInt32(id_user[0]);
                // The shared connection held in settings is opened only when needed, and it is
                // closed again after the read.
                if (Properties.Settings.Default.sSqlConn.State != ConnectionState.Open)
                {
                    Properties.Settings.Default.sSqlConn.Open();
                }

                using (SqlCommand comm = new SqlCommand())
                {
                    comm.CommandType = CommandType.StoredProcedure;
                    comm.Connection = Properties.Settings.Default.sSqlConn;
                    comm.CommandText = "[__i-sys_Pobierz_Parametr]";

                    SqlParameter sp_nazwa_profilu = new SqlParameter();
                    sp_nazwa_profilu.ParameterName = "@nazwa_app";
                    sp_nazwa_profilu.SqlDbType = SqlDbType.NVarChar;
                    sp_nazwa_profilu.Value = Properties.Settings.Default.Nazwa;
                    comm.Parameters.Add(sp_nazwa_profilu);
                    sp_nazwa_profilu = new SqlParameter();
                    sp_nazwa_profilu.ParameterName = "@nazwa_profilu";
                    sp_nazwa_profilu.SqlDbType = SqlDbType.NVarChar;
                    sp_nazwa_profilu.Value = nazwa_profilu;
                    comm.Parameters.Add(sp_nazwa_profilu);
                    sp_nazwa_profilu = new SqlParameter();
                    sp_nazwa_profilu.ParameterName = "@id_usera";
                    sp_nazwa_profilu.SqlDbType = SqlDbType.Int;
                    sp_nazwa_profilu.Value = id_usera;
                    comm.Parameters.Add(sp_nazwa_profilu);

                    using (SqlDataReader rdr = comm.ExecuteReader())
                    {
                        // Only the Wartosc column of the first row is used. No rows leaves the
                        // result empty.
                        if (rdr.HasRows)
                        {
                            if (rdr.Read())
                            {
                                wynik = rdr["Wartosc"].ToString();
                            }
                        }
                        rdr.Close();
                    }
                }
                if (Properties.Settings.Default.sSqlConn.State == ConnectionState.Open)
                {
                    Properties.Settings.Default.sSqlConn.Close();
                }
            }
            catch
            {
            }
            return wynik;
        }
        /// <summary>
        /// Deserializes a stored profile and rethrows any parse error to the caller. JSON
        /// consisting only of null yields a null profile.
        /// </summary>
        private ProfilClassStany Profil(string json)
        {
            ProfilClassStany wynik = null;

            try
            {
                wynik = JsonConvert.DeserializeObject<ProfilClassStany>(json);
            }
            catch (Exception)
            {
                throw;
            }


            return wynik;
        }

        #endregion
        /// <summary>
        /// Builds the column list from the mapping and reads the Excel file named in settings. Any
        /// failure empties TablicaDanych and goes to the caller.
        /// </summary>
        private void WyciaganieDanychWgMapingu()
        {
            try
            {

                string sql = $"SELECT ";
                #region //SQL

                int iCount = 0;
                // Each public property of the mapping becomes one column, using its value as the
                // Excel column and its name as the alias. Null or empty values become [] and are
                // skipped. If Symbol holds Indeks and Stan holds Ilosc, the text becomes SELECT
                // [Indeks] as [Symbol] , [Ilosc] as [Stan].
                foreach (PropertyInfo prop in MappingColumns.GetType().GetProperties())
                {
                    string bind = string.Format(" as [{0}]", prop.Name);
                    string column = string.Format("[{0}]", prop.GetValue(MappingColumns, null));
                    if (!string.IsNullOrEmpty(column.Replace("[", "").Replace("]", "")))
                    {
                        // iCount keeps the comma off the first column only.
                        sql += iCount == 0 ? column + bind : " , " + column + bind;
                        iCount++;
                    }
                }
                #endregion

                DlaExcel de = new DlaExcel();
                // The path is taken from settings; SciezkaDoPliku writes through, so it matches
                // the property.
                string conn = de.GetConnectionString(Properties.Settings.Default.SciezkaDoPliku);
                TablicaDanych = de.CzytajDane(conn, sql);
                // A demo licence keeps only the first five rows.
                if (Properties.Settings.Default.CzyDemo)
                {
                    TablicaDanych = TopDataRow(TablicaDanych, 5);
                }
            }
            catch
            {
                TablicaDanych = null;
                throw;
            }
        }
        /// <summary>
        /// The work runs on a thread-pool task, and the empty catch swallows anything escaping the
        /// await. TrwaWczytywanie is set before the task starts, so a click meanwhile gets the busy
        /// message.
        /// </summary>
        public async void FinishButton_Click(object obj)
        {
            try
            {
                if (!TrwaWczytywanie)
                {
                    if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                    {
                        TrwaWczytywanie = true;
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
            { }
        }
        /// <summary>
        /// Each call advances ValueProgressBar by one and builds the text from the new value: with
        /// MaxProgressBar 3, the first call gives Wczytywanie 1 z 3. It also appends the current
        /// OperacjeNexoStany.Wynik to the log. ZapiszStan is handed this instance.
        /// </summary>
        public void AktualizujStatus()
        {
            ValueProgressBar += 1;
            StatusProgressBar = "Wczytywanie " + (ValueProgressBar).ToString() + " z " + MaxProgressBar.ToString();
            logi.Add(OperacjeNexoStany.Wynik);
        }
        /// <summary>
        /// Runs on the task started by FinishButton_Click, so its notifications and message boxes
        /// come from a worker thread. TrwaWczytywanie is cleared after the try block, so a failure
        /// such as a null TablicaDanych still allows another load.
        /// </summary>
        private void FinishAction()
        {
            try
            {
                TrwaWczytywanie = true;
                // The static counters are reset here and read back after ZapiszStan to build the
                // final status text.
                OperacjeNexoStany.iIlePominieto = 0;
                OperacjeNexoStany.iIleWczytano = 0;
                logi = new List<string>();
                Models.BinClass bin = new Models.BinClass();

                DataTable dt = TablicaDanych;

                bin.DajWartosciObiektuJakoListaString(MappingColumns);

                Visibility2 = Visibility.Visible;

                // On a demo licence the total is at most 5 and the table is cut to its first five
                // rows below.
                int count = Properties.Settings.Default.CzyDemo ? Math.Min(5, dt.Rows.Count) : dt.Rows.Count;

                if (Properties.Settings.Default.CzyDemo)
                {
                    MessageBox.Show("Wersja demo ograniczona do 5 wierszy", "Licencja demo",MessageBoxButton.OK, MessageBoxImage.Warning);
                }


                MaxProgressBar = count;
                ValueProgressBar = 0;
                // Before any row is reported, the text already reads Wczytywanie 1 z N, naming the
                // row about to be handled.
                StatusProgressBar = "Wczytywanie " + (ValueProgressBar + 1).ToString() + " z " + MaxProgressBar.ToString();

                string strLog = "";
                
                if (Properties.Settings.Default.CzyDemo)
                {
                    dt = TopDataRow(dt, 5);
                }

                // This instance goes in the sixth argument and null in the fifth;
                // PageFinishStany_ViewModel passes them the other way round.
                OperacjeNexoStany.ZapiszStan(dt, Pomijaj, count, out strLog,null, this, typ);
                logi.Add(strLog);
                StatusProgressBar = "Wczytano: " + OperacjeNexoStany.iIleWczytano + " Pominięto: " + OperacjeNexoStany.iIlePominieto;
            }

            catch (Exception ex)
            {
                MessageBox.Show("Błąd przy zapisywaniu danych do nexo\n" + ex.Message, "Bład ");

            }
            TrwaWczytywanie = false;
        }
        /// <summary>
        /// Returns a new table with the same schema and at most the first count rows; the source is
        /// left unchanged. For 12 rows and count 5 it returns rows 0 to 4, and a count of 0 or less
        /// gives an empty table.
        /// </summary>
        public DataTable TopDataRow(DataTable dt, int count)
        {
            DataTable topRowTable = dt.Clone();
            int i = 0;
            foreach (DataRow row in dt.Rows)
            {
                if (i < count)
                {
                    topRowTable.ImportRow(row);
                    i++;
                }

                if (i > count)
                {
                    break;
                }
            }
            return topRowTable;
        }
    }
}
