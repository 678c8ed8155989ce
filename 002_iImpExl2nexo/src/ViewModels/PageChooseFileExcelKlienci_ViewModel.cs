/*
 * Runs a WPF page that imports client records from an Excel sheet into the nexo system. A file is
 * chosen, a modal PropertyMappingKlient dialog assigns sheet columns to the fields of
 * PropertyClassKlient, and WyciaganieDanychWgMapingu turns that mapping into a SELECT that reads
 * the sheet into TablicaDanych. The mapping, together with the static
 * PropertyMappingKlient.Parametry and PageSelectPropertyKlient_ViewModel.SlownikPW, can be stored
 * as JSON under a key built from the file name, then loaded again for a file with the same name.
 * Wczytaj runs FinishAction on a worker task, which hands each row to
 * OperacjeNexoKlient.ZapiszKartoteke, moves the progress properties and collects the per-row log
 * lines that ZobaczLogi shows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Newtonsoft.Json;
using Pomocne;
using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.Views;
using i_ImpExl2Nexo.Commands;
using i_ImpExl2Nexo.Properties;
using NexoHelperClass.Core;
using static NexoHelperClass.Core.NexoHelperClass;

namespace i_ImpExl2nexo.ViewModels
{
    public class PageChooseFileExcelKlienci_ViewModel : INotifyPropertyChanged
    {

        #region Pola prywatne

        /// <summary>
        /// Dialog from the latest file selection, kept even when that dialog was cancelled; PM
        /// below is set only when a mapping dialog is accepted, and EdytujMapowanie uses it as its
        /// guard.
        /// </summary>
        PropertyMappingKlient pm;
        PropertyMappingKlient PM;
        Visibility _vis1;
        Visibility _vis2;
        bool _pomijaj;
        bool radKontrahentChecked;
        bool radOsobaChecked;
        bool radPracownikKontrahentaChecked;
        int _maxPB;
        /// <summary>
        /// Guards against a second import starting while one runs; FinishButton_Click sets it on
        /// the UI thread and FinishAction clears it when the loop ends.
        /// </summary>
        bool _trwa;
        int _valuePB;
        string _statusPB;
        string _sciezka;
        PropertyClassKlient _pc;
        private DataTable _dt;


        /// <summary>
        /// Replaced by a new list at the start of each FinishAction, so the log window shows only
        /// the last run, with one entry per row that ZapiszKartoteke finished without an exception.
        /// </summary>
        List<string> logi = new List<string>();

        #endregion

        #region Pola Public 

        /// <summary>
        /// Polecenie służące do wyboru pliku Excel 
        /// </summary>
        public ICommand WybierzPlik { get; set; }
        /// <summary>
        /// Polecenie czyszczace dane i ustawienia 
        /// </summary>
        public ICommand WyczyscPlik { get; set; }
        /// <summary>
        /// Polecenie służące do wczytania ustawień mapowania 
        /// </summary>
        public ICommand WczytajProfil { get; set; }
        /// <summary>
        /// Polecenie służące do wyboru ręcznie ustawień mapownia 
        /// </summary>
        public ICommand EdytujMapowanie { get; set; }
        /// <summary>
        /// Polecenie służące do wyświetlenia okna z podglądem danych 
        /// </summary>
        public ICommand ZobaczExcel { get; set; }
        /// <summary>
        /// Polecenie służące do wyświetlenia okna z pasami, któe nie zostały zapisane 
        /// </summary>
        public ICommand ZobaczLogi { get; set; }
        /// <summary>
        /// Polecenie służące do zapisu profili mapowania 
        /// </summary>
        public ICommand ZapiszProfil { get; set; }
        /// <summary>
        /// Polecenie do zatwierdzenia danych i zapisu danych w Nexo
        /// </summary>
        public ICommand Wczytaj { get; set; }

        /// <summary>
        /// Właściwość widoczności zestawu kontrolek 
        /// </summary>
        public Visibility Visibility1
        {
            get { return _vis1; }
            set
            {
                _vis1 = value;
                OnPropertyChanged("Visibility1");
            }
        }
        /// <summary>
        /// Właściwość widoczności drugiego zestawu kontrolek 
        /// </summary>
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
        /// Określa czy pomijać pracowników i osoby istniejące w systemie nexo
        /// </summary>
        public bool Pomijaj
        {
            // Pomijaj raises no change notification. FinishAction passes its negation (update
            // existing) to every row it saves, and the constructor sets it to true.
            get { return _pomijaj; }
            set
            {
                _pomijaj = value;
            }
        }
        /// <summary>
        /// Określa czy Wczytywany będzie kontrahent
        /// </summary>
        public bool RadKontrahentChecked
        {
            get { return radKontrahentChecked; }
            set
            {
                radKontrahentChecked = value;
                OnPropertyChanged("RadKontrahentChecked");
            }
        }
        /// <summary>
        /// Określa czy Wczytywana będzie osoba 
        /// </summary>
        public bool RadOsobaChecked
        {
            get { return radOsobaChecked; }
            set
            {
                radOsobaChecked = value;
                OnPropertyChanged("RadOsobaChecked");
            }
        }
        /// <summary>
        /// Okreśal czy wczytany będzie tylko pracownik kontrhanta (firmy)
        /// </summary>
        public bool RadPracownikKontrahentaChecked
        {
            get { return radPracownikKontrahentaChecked; }
            set
            {
                radPracownikKontrahentaChecked = value;
                OnPropertyChanged("RadPracownikKontrahentaChecked");
            }
        }

        /// <summary>
        /// Wielkość wartości progress baru Maksymalna
        /// </summary>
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
        /// Czy jest wczytywanie danych 
        /// </summary>
        public bool TrwaWczytywanie
        {
            // No change notification is raised, so the view is not told when an import starts or
            // ends.
            get => _trwa;
            set => _trwa = value;
        }
        /// <summary>
        /// Bierząca wartość progressbara
        /// </summary>
        public int ValueProgressBar
        {
            get { return _valuePB; }
            set
            {
                _valuePB = value;
                // Reaching the maximum shows the second control set. Setting the value to 0 while
                // MaxProgressBar is 0 also counts as a match, as happens in Wyczysc_Plik.
                if (value == MaxProgressBar)
                {
                    Visibility2 = Visibility.Visible;
                }
                OnPropertyChanged("ValueProgressBar");
            }
        }
        /// <summary>
        /// TOlltTIP do progressbara
        /// </summary>
        public string StatusProgressBar
        {
            get { return _statusPB; }
            set
            {
                _statusPB = value;
                OnPropertyChanged("StatusProgressBar");
            }

        }
        /// <summary>
        /// Ścierzka do pliku Excel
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
                // Every assignment, placeholder text included, is written to the application
                // settings at once; Wybierz_Plik depends on this because the mapping dialog and
                // the sheet read both take the path from Settings.Default.SciezkaDoPliku.
                Settings.Default.SciezkaDoPliku = value;
                Settings.Default.Save();
                OnPropertyChanged("SciezkaDoPliku");
            }
        }
        /// <summary>
        /// Właściwość przechowująca informację jakith pasole zostalimapowane.
        /// </summary>
        public PropertyClassKlient MappingColumns
        {
            // Raises no notification; it is replaced as a whole after each accepted mapping dialog
            // and cleared by Wyczysc_Plik.
            get { return _pc; }
            set { _pc = value; }
        }

        /// <summary>
        /// Właściwość  przechowująca dane excel
        /// </summary>
        public DataTable TablicaDanych
        {
            // Raises no notification; it is null after a failed read and is what FinishAction
            // iterates and the preview window shows.
            get { return _dt; }
            set { _dt = value; }
        }

        #endregion

        #region metody Command Command

        /// <summary>
        /// Wybiera lplik Excel i otwiera okno pomocnicze do namapowania pliku 
        /// </summary>
        /// <param name="obj"></param>
        void Wybierz_Plik(object obj)
        {
            try
            {
                // The licence is checked before the nexo connection, so without a licence the
                // connection check never runs.
                if (Settings.Default.AktywnaLicencja)
                {
                    if (CzySferaUruchomiona())
                    {
                        string sciezka = WybierzSciezkePliku();
                        if (!string.IsNullOrEmpty(sciezka))
                        {
                            string poprzedniaSciezka = SciezkaDoPliku;
                            // Must come before the dialog is built, because the dialog gets its
                            // path from the settings that this setter has just saved.
                            SciezkaDoPliku = sciezka;
                            //Uruchomiono dokument, mapuj nazwy kolumn z Excela
                            pm = new PropertyMappingKlient(Settings.Default.SciezkaDoPliku);
                            pm.Owner = (Application.Current.MainWindow);
                            pm.ShowDialog();
                            // If the dialog is cancelled (DialogResult null or false), the
                            // previous mapping, PM, TablicaDanych and path are left untouched.
                            if (pm.DialogResult != true)
                                SciezkaDoPliku = poprzedniaSciezka;
                            if (pm.DialogResult.HasValue)
                            {
                                if (pm.DialogResult.Value)
                                {
                                    // Only an accepted dialog becomes PM and shows the first
                                    // control set, which lets the edit command reopen this
                                    // mapping.
                                    PM = pm;
                                    Visibility1 = System.Windows.Visibility.Visible;
                                    //Zapisywanie zmionnych do właściwości
                                    MappingColumns = pm.PropertyMap;
                                    // Any read error comes from here and reaches the catches
                                    // below; by then PM and MappingColumns already hold the new
                                    // mapping while TablicaDanych is null.
                                    WyciaganieDanychWgMapingu();
                                }

                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Brak połączenia se sferą nexo", "Sfera nexo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show("Brak aktywnej licencji !", "Licencja", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }

            }
            catch (OleDbException ex)
            {
                // An OleDbException comes from opening the sheet. Answering Yes leads to
                // ZainstalujOLEDB, which asks a second question before it opens the download page.
                if (MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message + "\n\nJeśli błąd pojawia się w momencie otwierania pliku Excel,\nzainstaluj biblioteki OLEDB.\n\nCzy chcesz to zrobić teraz?\n",
                        "Błąd odczytu pliku Excel", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    ZainstalujOLEDB();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message, "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        /// <summary>
        /// Czyszczenie wyników , sciezki , zmapknaych powarst itp
        /// </summary>
        /// <param name="obj"></param>
        void Wyczysc_Plik(object obj)
        {
            try
            {
                // Clears the static state shared with the mapping dialogs and with the query
                // builder, so the next dialog starts without parameters or custom fields.
                // TablicaDanych and PM are not touched here.
                PageSelectPropertyKlient_ViewModel.SlownikPW = null;
                PropertyMappingKlient.Parametry = null;
                MappingColumns = null;
                MaxProgressBar = 0;
                // With MaxProgressBar already 0, this makes the ValueProgressBar setter show
                // Visibility2, so the hiding on the next lines has to come after it.
                ValueProgressBar = 0;
                Visibility1 = Visibility.Hidden;
                Visibility2 = Visibility.Hidden;
                StatusProgressBar = "0/0";
                // Through the setter the placeholder text is also saved to the settings as the
                // file path.
                SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Wczytuje i mapuje profil użytkownika
        /// </summary>
        /// <param name="obj"></param>
        void WczytajProfil_Click(object obj)
        {
            try
            {
                if (!Settings.Default.AktywnaLicencja)
                {
                    MessageBox.Show("Brak aktywnej licencji !", "Licencja", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (!CzySferaUruchomiona())
                {
                    MessageBox.Show("Brak połączenia se sferą nexo", "Sfera nexo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    // The chosen file supplies both the profile key and the sheet that is read;
                    // only its name is used for the key, so files with the same name in different
                    // folders share one profile.
                    string sciezka = WybierzSciezkePliku();
                    if (!string.IsNullOrEmpty(sciezka))
                    {
                        // Profil zapisany pod nazwą pliku przez ZapiszProfil_Click
                        string json = PobierzProfil("P-" + Path.GetFileName(sciezka), "K");
                        if (string.IsNullOrEmpty(json))
                        {
                            MessageBox.Show("Brak zapisanego profilu dla pliku " + Path.GetFileName(sciezka), "Profil", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            var profil = Profil(json);
                            // Kolumny czytane są z wybranego pliku, a pola własne z profilu
                            profil.Parametry.SciezkaDoPliku = sciezka;
                            // Set before the dialog is built, so the dialog and the later query
                            // see the profile's custom fields. It stays set even if the dialog is
                            // cancelled.
                            PageSelectPropertyKlient_ViewModel.SlownikPW = profil.SlownikPW;
                            PropertyMappingKlient pmi = new PropertyMappingKlient(profil);
                            pmi.Owner = (Application.Current.MainWindow);
                            pmi.ShowDialog();
                            if (pmi.DialogResult == true)
                            {
                                // Unlike Wybierz_Plik, the path is stored only after the dialog is
                                // accepted; the dialog got the path from the profile parameters
                                // set above.
                                SciezkaDoPliku = sciezka;
                                PM = pmi;
                                Visibility1 = Visibility.Visible;
                                MappingColumns = pmi.PropertyMap;
                                WyciaganieDanychWgMapingu();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd wczytywania profilu:\n\n" + ex.Message, "Profil", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        /// <summary>
        /// Otwiera okno mapowania w trybie edycji
        /// </summary>
        /// <param name="obj"></param>
        void EdytujMapowanie_Click(object obj)
        {
            try
            {
                // Does nothing until a mapping dialog has been accepted at least once.
                if (PM != null)
                {
                    // Rebuilt from the current mapping and the same two static objects that
                    // ZapiszProfil_Click serializes, so the dialog opens with the state in use
                    // now.
                    var profil = new ProfilClassKlient();
                    profil.UstawieniaMapowania = MappingColumns;
                    profil.Parametry = new ParametryClassKlient();
                    profil.Parametry = PropertyMappingKlient.Parametry;
                    profil.SlownikPW = new Dictionary<string, PWObjectKlient>();
                    profil.SlownikPW = PageSelectPropertyKlient_ViewModel.SlownikPW;
                    PropertyMappingKlient pmi = new PropertyMappingKlient(profil);
                    pmi.Owner = (Application.Current.MainWindow);
                    pmi.ShowDialog();
                    if (pmi.DialogResult.HasValue)
                    {
                        if (pmi.DialogResult.Value)
                        {
                            PM = pmi;
                            MappingColumns = pmi.PropertyMap;
                            // Reads the sheet again from the path in the settings; the stored path
                            // itself does not change here.
                            WyciaganieDanychWgMapingu();
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message, "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        /// <summary>
        /// Otwiera okno z podglądem pliku Excel po namapowaniu 
        /// </summary>
        /// <param name="obj"></param>
        void radMapowanie_Click(object obj)
        {
            // This local variable hides the field of the same name and shows whatever
            // TablicaDanych holds at the moment.
            PodgladMapowania pm = new PodgladMapowania(TablicaDanych);
            pm.Owner = (Application.Current.MainWindow);
            pm.ShowDialog();
        }
        /// <summary>
        /// Wyświet okno z logami 
        /// </summary>
        /// <param name="obj"></param>
        void ZobaczLogi_Click(object obj)
        {
            try
            {
                // Each log entry appears on its own line in the window.
                Logi log = new Logi(string.Join("\n", logi.ToArray()));
                log.Owner = (Application.Current.MainWindow);
                log.ShowDialog();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Otwervia strone pobierania biblioteki oledb
        /// </summary>
        void ZainstalujOLEDB()
        {
            if (MessageBox.Show("Brak biblioteki OLEDB \n Czy chcesz przejść do strony producenta i pobierać wymagany pakiet.", "Brak pakietu", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Process.Start("https://www.microsoft.com/en-us/download/details.aspx?id=13255");
            }
        }
        /// <summary>
        /// Zapisuje profil do bazy 
        /// </summary>
        /// <param name="obj"></param>
        void ZapiszProfil_Click(object obj)
        {
            try
            {
                if (MappingColumns != null)
                {
                    // Parametry and SlownikPW are static and shared, so the profile holds whatever
                    // the last mapping dialog or profile load left in them.
                    var profil = new ProfilClassKlient { UstawieniaMapowania = MappingColumns, Parametry = PropertyMappingKlient.Parametry, SlownikPW = PageSelectPropertyKlient_ViewModel.SlownikPW };
                    // The key is KP- plus the current file name without its folder;
                    // WczytajProfil_Click builds the same key by putting K in front of P- and the
                    // name.
                    i_ImpExl2Nexo.Pomocne.Pomocne.ZapiszProfil("KP-" + Path.GetFileName(SciezkaDoPliku), JsonConvert.SerializeObject(profil));
                    MessageBox.Show("Zapisano profil mapowania pliku " + Path.GetFileName(SciezkaDoPliku), "Profil", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Brak mapowania do zapisania", "Profil", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd zapisu profilu:\n\n" + ex.Message, "Profil", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        #endregion

        #region Metody prywatne Private 
        /// <summary>
        /// Relany commnad <see cref="ICommand"/>
        /// </summary>
        public PageChooseFileExcelKlienci_ViewModel()
        {
            // The placeholder goes through the setter, so building the view model also overwrites
            // the saved file path in the settings.
            SciezkaDoPliku = "Aby wybrać plik Excel kliknij  przycisk \"Wybierz Plik\"";
            WybierzPlik = new RelayCommand(Wybierz_Plik);
            WyczyscPlik = new RelayCommand(Wyczysc_Plik);
            WczytajProfil = new RelayCommand(WczytajProfil_Click);
            EdytujMapowanie = new RelayCommand(EdytujMapowanie_Click);
            ZobaczExcel = new RelayCommand(radMapowanie_Click);
            ZobaczLogi = new RelayCommand(ZobaczLogi_Click);
            ZapiszProfil = new RelayCommand(ZapiszProfil_Click);
            // Wczytaj uses the public FinishButton_Click, which hands the import to a worker task.
            Wczytaj = new RelayCommand(FinishButton_Click);

            // Sets the default of skipping records that already exist.
            Pomijaj = true;
            TrwaWczytywanie = false;
            Visibility1 = Visibility.Hidden;
            Visibility2 = Visibility.Hidden;
        }
        /// <summary>
        /// Wyświetla kontrolkę do wybrania pliku xls, xlsx
        /// </summary>
        /// <returns>Ścieżkę do pliku</returns>
        string WybierzSciezkePliku()
        {
            string sciezka = "";
            try
            {
                Microsoft.Win32.OpenFileDialog inputFile = new Microsoft.Win32.OpenFileDialog();
                inputFile.Filter = "Plik excel 97 (*.xls)|*.xls|Plik excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";
                // The dialog result is ignored; a cancelled dialog leaves FileName empty, so an
                // empty string comes back.
                inputFile.ShowDialog();
                if (!string.IsNullOrEmpty(inputFile.FileName))
                {

                    // Turned into a full path before callers use it as a settings value and
                    // profile key.
                    sciezka = System.IO.Path.GetFullPath(inputFile.FileName);

                }
            }
            catch
            {
            }

            // Any exception from the dialog or the path conversion is swallowed and also yields an
            // empty string, which callers treat as no selection.
            return sciezka;
        }
        /// <summary>
        /// Pobiera nazwę profilu z bazy danyhc 
        /// </summary>
        /// <param name="nazwa_profilu"> w postaci "P-" + nazwa pliku</param>
        /// <param name="typ">K lub P</param>
        /// <returns></returns>
        string PobierzProfil(string nazwa_profilu,string typ)
        {
            string wynik = "";
            try
            {
                // The type letter goes in front of the name, so K with P-file.xlsx gives
                // KP-file.xlsx.
                nazwa_profilu = typ + nazwa_profilu;
                // The user id is the first |-separated part of the decrypted user setting; if that
                // part is not a number, the conversion throws and the method returns an empty
                // string.
                int iduser= Convert.ToInt32(Szyfrowanie.Deszyfrujv2(i_ImpExl2Nexo.Properties.Settings.Default.sUser).Split('|')[0]);

                // The connection object is shared through the settings, so it is opened only when
                // needed and closed again after the read.
                if (Settings.Default.sSqlConn.State != ConnectionState.Open)
                {
                    Settings.Default.sSqlConn.Open();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Connection = Settings.Default.sSqlConn;
                    // The stored procedure gets the application name, the prefixed profile name
                    // and the user id; only the Wartosc column of its first row is used.
                    cmd.CommandText = "[__i-sys_Pobierz_Parametr]";

                    SqlParameter parameter = new SqlParameter();
                    parameter.ParameterName = "@nazwa_app";
                    parameter.SqlDbType = SqlDbType.NVarChar;
                    parameter.Value = Settings.Default.Nazwa;
                    cmd.Parameters.Add(parameter);

                    parameter = new SqlParameter();
                    parameter.ParameterName = "@nazwa_profilu";
                    parameter.SqlDbType = SqlDbType.NVarChar;
                    parameter.Value = nazwa_profilu;
                    cmd.Parameters.Add(parameter);

                    parameter = new SqlParameter();
                    parameter.ParameterName = "@id_usera";
                    parameter.SqlDbType = SqlDbType.Int;
                    parameter.Value = iduser;
                    cmd.Parameters.Add(parameter);

                    using (SqlDataReader res = cmd.ExecuteReader())
                    {
                        if (res.HasRows && res.Read())
                        {
                            wynik = res["Wartosc"].ToString();
                        }
                        res.Close();
                    }
                }
                // Closing here leaves the shared connection in the state other callers expect. All
                // exceptions are swallowed, so the caller sees only an empty string.
                if (Settings.Default.sSqlConn.State == ConnectionState.Open)
                {
                    Settings.Default.sSqlConn.Close();
                }
            }
            catch (Exception)
            {
                
            }
            return wynik;
        }
        /// <summary>
        /// Deserializacja profilu z formatu json
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        ProfilClassKlient Profil(string json)
        {
            ProfilClassKlient profil = null;
            try
            {
                profil = JsonConvert.DeserializeObject<ProfilClassKlient>(json);

            }
            catch (Exception)
            {

                // Errors are rethrown to WczytajProfil_Click, whose catch shows them as a profile
                // loading error.
                throw;
            }
            return profil;
        }
        /// <summary>
        /// Generuje string zapytania SELECT do odczytania excela  i uzpełnienia Tablicya wartościami
        /// </summary>
        void WyciaganieDanychWgMapingu()
        {
            try
            {
                // The query lists columns as [sheet column] as [property]. With one property
                // holding Firma and a second holding Mail, the result is SELECT [Firma] as [Nazwa]
                // , [Mail] as [Email], with the real property names in place of these two. count
                // decides whether a separating comma is needed.
                string query = "SELECT ";
                int count = 0;

                foreach (PropertyInfo pp in MappingColumns.GetType().GetProperties())
                {
                    var add = string.Format(" as [{0}]", pp.Name);
                    var val = string.Format("[{0}]", pp.GetValue(MappingColumns, null));
                    // A null or empty value gives [] and is skipped once the brackets are
                    // stripped, so unmapped properties add no column.
                    if (!string.IsNullOrEmpty(val.Replace("[", "").Replace("]", "")))
                    {
                        query += count == 0 ? val + add : " , " + val + add;
                        count++;
                    }
                }
                // The nested address, additional address and contact objects are scanned the same
                // way; an exception inside one block is swallowed, and that group stops adding
                // columns from the failing property on.
                if (MappingColumns.Adres != null)
                {
                    try
                    {
                        foreach (PropertyInfo pp in MappingColumns.Adres.GetType().GetProperties())
                        {
                            var add = string.Format(" as [{0}]", pp.Name);
                            var val = string.Format("[{0}]", pp.GetValue(MappingColumns.Adres, null));
                            if (!string.IsNullOrEmpty(val.Replace("[", "").Replace("]", "")))
                            {
                                query += count == 0 ? val + add : " , " + val + add;
                                count++;
                            }

                        }
                    }
                    catch
                    {
                    }
                }
                if (MappingColumns.AdresyDodatkowe != null)
                {
                    try
                    {
                        foreach (PropertyInfo pp in MappingColumns.AdresyDodatkowe.GetType().GetProperties())
                        {
                            var add = string.Format(" as [{0}]", pp.Name);
                            var val = string.Format("[{0}]", pp.GetValue(MappingColumns.AdresyDodatkowe, null));
                            if (!string.IsNullOrEmpty(val.Replace("[", "").Replace("]", "")))
                            {
                                query += count == 0 ? val + add : " , " + val + add;
                                count++;
                            }

                        }
                    }
                    catch
                    {
                    }
                }
                if (MappingColumns.Kontakty != null)
                {
                    try
                    {
                        foreach (PropertyInfo pp in MappingColumns.Kontakty.GetType().GetProperties())
                        {
                            var add = string.Format(" as [{0}]", pp.Name);
                            var val = string.Format("[{0}]", pp.GetValue(MappingColumns.Kontakty, null));
                            if (!string.IsNullOrEmpty(val.Replace("[", "").Replace("]", "")))
                            {
                                query += count == 0 ? val + add : " , " + val + add;
                                count++;
                            }

                        }
                    }
                    catch
                    {
                    }
                }


                if (PageSelectPropertyKlient_ViewModel.SlownikPW != null && PageSelectPropertyKlient_ViewModel.SlownikPW.Count > 0)
                {
                    for (int l = 0; l < PageSelectPropertyKlient_ViewModel.SlownikPW.Count; l++)
                    {
                        // Each dictionary key prefixes its aliases, so key K1 with a property X
                        // mapped to column Y adds [Y] as [K1_X], which keeps columns from
                        // different entries apart.
                        var opPolePlatnik = PageSelectPropertyKlient_ViewModel.SlownikPW.Select(x => x.Key).ToList()[l];

                        foreach (PropertyInfo pp in PageSelectPropertyKlient_ViewModel.SlownikPW[opPolePlatnik].GetType().GetProperties())
                        {
                            var add = string.Format(" as [{0}_{1}]", opPolePlatnik, pp.Name);
                            var val = string.Format("[{0}]", pp.GetValue(PageSelectPropertyKlient_ViewModel.SlownikPW[opPolePlatnik], null));
                            if (!string.IsNullOrEmpty(val.Replace("[", "").Replace("]", "")))
                            {
                                query += count == 0 ? val + add : " , " + val + add;
                                count++;
                            }

                        }
                    }
                }

                //Odczyt z pliku
                DlaExcel dlaExcel = new DlaExcel();
                // A read error empties TablicaDanych, so no earlier file's rows stay to be
                // imported, and goes on to the caller's message.
                TablicaDanych = dlaExcel.CzytajDane(dlaExcel.GetConnectionString(Settings.Default.SciezkaDoPliku), query);
            }
            catch (Exception)
            {
                // Set to null before rethrowing, so callers see both the error and an empty table.
                TablicaDanych = null;
                throw;
            }
        }

        #endregion
        #region Zapis nexo pola Public
        /// <summary>
        /// Polecanie do wczytania danych do Nexo
        /// </summary>
        public async void FinishButton_Click(object obj)
        {
            try
            {
                // A click during a running import only shows a message; the flag is set before the
                // task starts, so a quick second click is rejected too.
                if (!TrwaWczytywanie)
                {
                    if (CzySferaUruchomiona())
                    {
                        TrwaWczytywanie = true;
                        // Awaiting keeps the UI responsive while rows are saved; exceptions that
                        // escape the task are swallowed by the catch below.
                        await Task.Run(() => FinishAction());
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
            catch (Exception)
            {

            }
        }
        #endregion
        #region Zapis do Nexo pola Private

        /// <summary>
        /// Wczytuje dane na zatwierdzenie przycisku zakończ wczytywanie 
        /// </summary>
        private void FinishAction()
        {
            try
            {
                TrwaWczytywanie = true;
                // The static counters and the log list are reset so the summary and the log window
                // describe this run only.
                OperacjeNexoKlient.iIlePominieto = 0;
                OperacjeNexoKlient.iIleWczytano = 0;
                logi = new List<string>();
                //pobranie zmapowniych pól 
                BinClass b = new BinClass();
                // Taken once from TablicaDanych at the start, so the rows in use here do not
                // change if the table is replaced during the run.
                var dt = TablicaDanych;
                b.DajWartosciObiektuJakoListaString(MappingColumns);
                ValueProgressBar = 0;
                // Shown at the start of the run, before the first row is processed.
                Visibility2 = Visibility.Visible;

                // Demo mode limits the run to at most 5 rows; otherwise every row of the table is
                // processed.
                int cc = (Settings.Default.CzyDemo) ? Math.Min(5, dt.Rows.Count) : dt.Rows.Count;

                if (Settings.Default.CzyDemo)
                {
                    MessageBox.Show("Wersja demo ograniczona do 5 wierszy", "Licencja demo", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }

                MaxProgressBar = cc;
                // This static value is reset to 1 before the row loop at the start of every run.
                OperacjeNexoKlient.linia = 1;
                for (int i = 0; i < cc; i++)
                {
                    try
                    {
                        string logStr = "";

                        // Shows the number of the row being saved, for example Wczytywanie 3 z 10
                        // while two rows are done.
                        StatusProgressBar = "Wczytywanie " + (ValueProgressBar + 1) + " z " + MaxProgressBar;
                        // Pomijaj is inverted here. The log line comes back through the out
                        // parameter and is added only when no exception is thrown.
                        OperacjeNexoKlient.ZapiszKartoteke(dt.Rows[i], !Pomijaj, out logStr);
                        ValueProgressBar++;
                        logi.Add(logStr);
                    }
                    catch (Exception ex)
                    {
                        // A failed row still counts toward the progress; No goes on with the next
                        // row, while Yes resets the bar to 0 and leaves the loop.
                        MessageBoxResult dialogResult = MessageBox.Show("Bład podczas wczytywania danych\n\n" + ex.Message + "\n\nCzy zatrzymać wczytywanie?", "Błąd", MessageBoxButton.YesNo, MessageBoxImage.Hand);
                        ValueProgressBar++;
                        if (dialogResult == MessageBoxResult.Yes)
                        {
                            ValueProgressBar = 0;
                            break;
                        }

                    }
                }
                // The summary comes from the static counters that ZapiszKartoteke maintains, shown
                // both after a full run and after a stop.
                StatusProgressBar = "Wczytano: " + OperacjeNexoKlient.iIleWczytano + " Pominięto: " + OperacjeNexoKlient.iIlePominieto;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd przy zapisywaniu danych do nexo\n" + ex.Message, "Bład ");
            }
            // Outside the try so the flag is always cleared, letting a new import start after a
            // failed one.
            TrwaWczytywanie = false;
        }

        #endregion
        #region Implementacja interfejsu

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name when none is passed; the setters above pass their
        /// names explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }


}
