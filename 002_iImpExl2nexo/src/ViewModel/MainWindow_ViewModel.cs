/*
 * Backs the main window and drives its menu commands: connection setup, licence download and
 * purchase, theme choice, About, and connecting to Sfera. It decrypts the stored connection string
 * and user, then checks the licence kept in the nexo database for the company's NIP.
 * SprawdzLicencje or RadMenuPobierzLicencje writes the licence state to Settings and sets
 * CzyJestLicencja, whose setter runs four SQL scripts when true. Afterwards lblMenuStatus is
 * copied from Settings. Connecting runs ZalogujDoSfery on a worker thread while
 * UstawStatusPlywajacy animates lblStatus for as long as the shared status flag is true.
 */
using DlaNexo_WPF;
using i_ImpExl2Nexo.Commands;
using i_ImpExl2Nexo.Pomocne;
using i_ImpExl2Nexo.Properties;
using NexoHelperClass.Core;
using PomocneRad;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace i_ImpExl2Nexo.ViewModel
{
    public class MainWindow_ViewModel : INotifyPropertyChanged
    {
        private string _lblMenuStatus;
        private bool _czyDemo;
        private bool _czyJestLicencja;
        private DateTime _licencjaDoKiedy;
        private bool _pobranaLicencja;
        private string _przyciskPolacz;
        private string _lblStatus;
        /// <summary>
        /// Shared by the Sfera login on a worker thread and the status animation loops. While it is
        /// true, every running UstawStatusPlywajacy keeps cycling dots in lblStatus; setting it
        /// false stops them within one sleep interval.
        /// </summary>
        private bool status;
        private Theme _theme;
        private List<RadMenuItem> radMenuItems;

        /// <summary>
        /// Decrypted user string. ZalogujDoSfery splits it on '|' and reads three parts: part 0 as
        /// a numeric id, part 1 as the name for the status line, and part 2 as the second login
        /// argument. It stays empty until a user is stored.
        /// </summary>
        private string sUser = string.Empty;

        /// <summary>
        /// The order matters. The commands are created before ZaladujTheme because the theme menu
        /// items take radMenuTheme as their command. sConStr is set before CzyJestLicencja because
        /// that property's setter reads it.
        /// </summary>
        public MainWindow_ViewModel()
        {

            // Settings holds only the encrypted form. An empty setting leaves sConStr empty, which
            // skips the licence check below and makes the licence download and connect commands
            // refuse.
            sConStr = !string.IsNullOrEmpty(Settings.Default.sConnS) ? Szyfrowanie.Deszyfrujv2(Settings.Default.sConnS) : string.Empty;

            if (!string.IsNullOrEmpty(Settings.Default.sUser))
            {
                sUser = Szyfrowanie.Deszyfrujv2(Settings.Default.sUser);
            }


            radMenuPolaczenie = new RelayCommand(RadMenuPolaczenie);

            radMenuPobierzLicencje = new RelayCommand(RadMenuPobierzLicencje);

            radMenuPolacz = new RelayCommand(RadMenuPolacz);

            radMenuTheme = new RelayCommand(RadMenuTheme);

            radMenuKupLicencje = new RelayCommand(RadMenuKupLicencje);

            radMenuUstawienia = new RelayCommand(RadMenuUstawienia);

            radMenuAbout = new RelayCommand(RadMenuAbout);


            // The menu shows the status saved by the previous check until SprawdzLicencje below
            // replaces it with this start's result.
            lblMenuStatus = Settings.Default.StatusLicencji;
            CzyDemo = Settings.Default.CzyDemo;
            // Restoring a saved true flag runs InstalujSQL through the setter, even before this
            // start's licence check.
            CzyJestLicencja = Settings.Default.AktywnaLicencja;
            LicencjaDoKiedy = Settings.Default.LicencjaDoKiedy;
            // The caption doubles as state: RadMenuPolacz compares it with "Połącz" to choose
            // between connecting and disconnecting, so both texts must match exactly.
            PrzyciskPolacz = "Połącz";

            // The setter writes the value back to Settings and saves it, even though it was just
            // read from there.
            styleManagerTheme = Settings.Default.Thema;
            ZaladujTheme();

            // Without a stored connection the licence is not checked, so PobranaLicencja and
            // EnabledPolacz stay false.
            if (!string.IsNullOrEmpty(sConStr))
            {
                SprawdzLicencje();
                lblMenuStatus = Settings.Default.StatusLicencji;
            }

        }

        /// <summary>
        /// Klucz do połączenia
        /// </summary>
        public string sConStr { get; set; }

        private bool _enabledButton;
        /// <summary>
        /// Enable flag for the connect command. PobranaLicencja sets it, and RadMenuPolacz clears
        /// it for the duration of each run.
        /// </summary>
        public bool EnabledPolacz
        {
            get { return _enabledButton; }
            set
            {
                _enabledButton = value;
                OnPropertyChanged("EnabledPolacz");
            }
        }

        public List<RadMenuItem> ListaTheme
        {
            get { return radMenuItems; }
            set
            {
                radMenuItems = value;
                OnPropertyChanged("ListaTheme");
            }
        }
        /// <summary>
        /// Every assignment saves Settings, including the one in the constructor that restores the
        /// saved value.
        /// </summary>
        public Theme styleManagerTheme
        {
            get { return _theme; }
            set
            {
                _theme = value;
                Settings.Default.Thema = _theme;
                Settings.Default.Save();
                OnPropertyChanged("styleManagerTheme");
            }
        }

        public string lblStatus
        {
            get { return _lblStatus; }
            set
            {
                _lblStatus = value;
                OnPropertyChanged("lblStatus");
            }
        }

        public string PrzyciskPolacz
        {
            get { return _przyciskPolacz; }
            set
            {
                _przyciskPolacz = value;
                OnPropertyChanged("PrzyciskPolacz");
            }
        }

        /// <summary>
        /// Also sets EnabledPolacz, so connecting becomes available once a licence check completes
        /// without an exception, whatever its outcome.
        /// </summary>
        public bool PobranaLicencja
        {
            get { return _pobranaLicencja; }
            set
            {
                _pobranaLicencja = value;
                EnabledPolacz = value;
                OnPropertyChanged("PobranaLicencja");
            }
        }

        public DateTime LicencjaDoKiedy
        {
            get { return _licencjaDoKiedy; }
            set
            {
                _licencjaDoKiedy = value;
                OnPropertyChanged("LicencjaDoKiedy");
            }
        }

        /// <summary>
        /// Setting true, even when it is already true, runs InstalujSQL synchronously before
        /// PropertyChanged is raised.
        /// </summary>
        public bool CzyJestLicencja
        {
            get { return _czyJestLicencja; }
            set
            {
                _czyJestLicencja = value;
                if (value) { InstalujSQL(); }
                OnPropertyChanged("CzyJestLicencja");
            }
        }

        public bool CzyDemo
        {
            get { return _czyDemo; }
            set
            {
                _czyDemo = value;
                OnPropertyChanged("CzyDemo");
            }
        }

        public string lblMenuStatus
        {
            get { return _lblMenuStatus; }
            set
            {
                _lblMenuStatus = value;
                OnPropertyChanged("lblMenuStatus");
            }
        }

        /// <summary>
        /// Read-only, with no change notification, built from the name and version in Settings.
        /// </summary>
        public string Naglowek
        {
            get { return $"i-ImpExl2Nexo ver {Settings.Default.Wersja} - import danych do Subiekt nexo"; }
        }


        /// <summary>
        /// All seven commands are created once, in the constructor, and have no CanExecute
        /// predicate.
        /// </summary>
        public ICommand radMenuPolaczenie { get; set; }
        public ICommand radMenuPobierzLicencje { get; set; }
        public ICommand radMenuKupLicencje { get; set; }
        public ICommand radMenuPolacz { get; set; }
        public ICommand radMenuTheme { get; set; }
        public ICommand radMenuUstawienia { get; set; }
        public ICommand radMenuAbout { get; set; }


        /// <summary>
        /// Opens the connection dialog, seeded with the stored encrypted values when any exist.
        /// Only an OK result stores the dialog's values, encrypted in Settings and decrypted into
        /// sConStr and sUser. Cancel, or any exception, silently leaves everything unchanged.
        /// </summary>
        private void RadMenuPolaczenie(object obj)
        {
            try
            {
                DlaNexo_WPF.Views.ParametryPolaczeniaNexo parametryPolaczeniaNexo = string.IsNullOrEmpty(Settings.Default.sConnS)
                    ? new DlaNexo_WPF.Views.ParametryPolaczeniaNexo() :
                    new DlaNexo_WPF.Views.ParametryPolaczeniaNexo(Settings.Default.sConnS, Settings.Default.sUser);

                parametryPolaczeniaNexo.Owner = Application.Current.MainWindow;
                parametryPolaczeniaNexo.ShowDialog();

                if (parametryPolaczeniaNexo.DialogResult.HasValue)
                {
                    if (parametryPolaczeniaNexo.DialogResult.Value)
                    {
                        Settings.Default.sConnS = parametryPolaczeniaNexo.Get_Connection;
                        Settings.Default.sUser = parametryPolaczeniaNexo.Get_User;
                        Settings.Default.Save();

                        sConStr = Szyfrowanie.Deszyfrujv2(Settings.Default.sConnS);
                        sUser = Szyfrowanie.Deszyfrujv2(Settings.Default.sUser);
                        // The licence belongs to the NIP of the company in this database, so it is checked again
                        // for the new connection.
                        SprawdzLicencje();
                        lblMenuStatus = Settings.Default.StatusLicencji;
                    }
                }

            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Shows the licence dialog prefilled with the current licence number and saves any licence
        /// string it returns. It then reloads the licence from the database to decide the state.
        /// NIP and company name are read through Settings.Default.sSqlConn.
        /// </summary>
        private void RadMenuPobierzLicencje(object obj)
        {
            try
            {
                // Needs more than one character in sConStr; otherwise the user is told to choose a
                // database first.
                if (sConStr.Length > 1)
                {
                    var NIP = Nexo.DajNIP(Settings.Default.sSqlConn);
                    var nazwaProgramu = Settings.Default.Nazwa;
                    var wersjaProgramu = Settings.Default.Wersja;
                    var Klient = Nexo.DajNazwe(Settings.Default.sSqlConn);


                    Licencja licencja = new Licencja(NIP, nazwaProgramu, wersjaProgramu);
                    // This first load only fills DajNrLicencji for the dialog; its result is not
                    // checked.
                    licencja.WczytajDaneLicencjiDB(Settings.Default.sSqlConn, true);

                    DlaNexo_WPF.Views.LicencjaDla licencjaDla = new DlaNexo_WPF.Views.LicencjaDla();
                    licencjaDla.NrLicencji = licencja.DajNrLicencji;
                    licencjaDla.Program = nazwaProgramu;
                    licencjaDla.Wersja = wersjaProgramu;
                    licencjaDla.Klient = Klient;
                    licencjaDla.NIP = NIP;
                    licencjaDla.GuidProgramu = Settings.Default.Guid;
                    licencjaDla.Owner = Application.Current.MainWindow;
                    licencjaDla.ShowDialog();

                    // A null or empty licence string writes nothing, so the reload below reports
                    // whatever licence was already stored.
                    if (licencjaDla != null && licencjaDla.Licencja != null && licencjaDla.Licencja.Length > 0)
                    {
                        licencja.ZapiszLicencjeDB(Settings.Default.sSqlConn, nazwaProgramu, wersjaProgramu, licencjaDla.CzyDemo, licencjaDla.Licencja, licencjaDla.DataWaznosci, licencjaDla.IleStanowisk, licencjaDla.NrLicencji, licencjaDla.DaneDystrybutora, 4);
                    }

                    // Expiry on today still counts as valid. Only this branch sets PobranaLicencja
                    // and so enables connecting.
                    if (licencja.WczytajDaneLicencjiDB(Settings.Default.sSqlConn, true) && licencja.DataWaznosci >= DateTime.Today)
                    {

                        Settings.Default.StatusLicencji = licencja.CzyDemo ? $"Licencja Demo ważna do: {licencja.DataWaznosci.ToShortDateString()}" : $"Licencja ważna do: {licencja.DataWaznosci.ToShortDateString()}";
                        Settings.Default.CzyDemo = licencja.CzyDemo;
                        Settings.Default.AktywnaLicencja = true;
                        Settings.Default.LicencjaDoKiedy = licencja.DataWaznosci;
                        Settings.Default.Save();

                        CzyJestLicencja = true;
                        PobranaLicencja = true;
                    }
                    else
                    {
                        // This message uses the full date-time text, unlike the short date in the
                        // valid branch. CzyDemo is not updated here.
                        Settings.Default.StatusLicencji = $"Licencja wygasła! Ważna do dnia: {licencja.DataWaznosci.ToString()}";
                        Settings.Default.AktywnaLicencja = false;
                        Settings.Default.LicencjaDoKiedy = licencja.DataWaznosci;
                        Settings.Default.Save();
                        CzyJestLicencja = false;
                    }
                    lblMenuStatus = Settings.Default.StatusLicencji;
                }
                else
                {
                    RadWindow.Alert(new DialogParameters { Header = "Pobranie licencji()", Content = "Proszę wybrać bazę danych: \nKonfiguracja => Połączenie" });
                }

            }
            catch (Exception ex)
            {
                // The alert shows the message and the stack trace of any failure in the steps
                // above.
                RadWindow.Alert(new DialogParameters { Header = "Pobranie licencji()", Content = $"Błąd:{ex.Message}\nŚlad:{ex.StackTrace}" });
            }

        }

        /// <summary>
        /// async void so the command can await the login running off the UI thread. The try/catch
        /// keeps its exceptions from escaping the method.
        /// </summary>
        private async void RadMenuPolacz(object obj)
        {
            try
            {
                EnabledPolacz = false;
                if (PrzyciskPolacz == "Połącz")
                {
                    // This reflects the last licence check; no new check is made here.
                    if (CzyJestLicencja)
                    {

                        // Sfera is started off the UI thread so the animated status line can keep
                        // updating.
                        // The caption flips only on the result of this one connect and login.
                        if (await Task.Run(() => { return ZalogujDoSfery(); }))
                        {
                            // When ZalogujDoSfery returns false the caption stays "Połącz", and
                            // lblStatus already holds the reason.
                            PrzyciskPolacz = "Rozłącz";
                        }


                    }
                    else
                    {
                        lblStatus = "Brak licencji";
                    }

                }
                else
                {
                    // Clearing status stops any animation still running before the final message
                    // is written.
                    PrzyciskPolacz = "Połącz";
                    NexoHelperClass.Core.NexoHelperClass.ZakonczSfere();
                    status = false;
                    lblStatus = "Brak połączenia ze Sferą !";
                }

            }
            catch (Exception ex)
            {
                lblStatus = "Błąd krytyczny !";
                RadWindow.Alert(new DialogParameters
                {
                    Content = $"Błąd :{ex.Message}",
                    Header = "Bląd logowania do Sfery"
                });

            }

            // Re-enabled on every path, including after an error or a missing licence.
            EnabledPolacz = true;
        }

        /// <summary>
        /// obj is the clicked item's header, because ZaladujTheme sets CommandParameter to Header.
        /// A name with no match gives FirstOrDefault's default, and a null obj throws, which is
        /// swallowed. ApplicationTheme is read back from Settings, which the setter has just saved.
        /// </summary>
        private void RadMenuTheme(object obj)
        {
            try
            {
                styleManagerTheme =
                     ThemeClass.ListaTheme
                                 .Where(x => x.Name == obj.ToString())
                                 .Select(x => x.Theme).FirstOrDefault();
                StyleManager.ApplicationTheme = Settings.Default.Thema;
            }
            catch { }
        }

        /// <summary>
        /// Needs a NIP from the connected database; without one the command does nothing. It starts
        /// a purchase transaction with the licence web service, passing the program Guid, the NIP
        /// and an empty serial number. It then opens the browser at a page for the returned
        /// transaction id.
        /// </summary>
        private void RadMenuKupLicencje(object obj)
        {
            try
            {
                var nip = Nexo.DajNIP(Settings.Default.sSqlConn);

                if (!string.IsNullOrEmpty(nip))
                {
                    var nrIdent = Settings.Default.Guid.ToString();
                    var nazwaprogramu = Settings.Default.Nazwa;
                    var wersja = Settings.Default.Wersja;

                    var numerSeryjny = "";

                    DlaNexo_WPF.GenLicWS_v4.LicGen_v4 wsLic = new DlaNexo_WPF.GenLicWS_v4.LicGen_v4();

                    Guid nrTrans = wsLic.StartTransakcji(nrIdent, nip, numerSeryjny, "");
                    System.Diagnostics.Process.Start($@"https://licgen.vendor.example/Template/Main/{nrTrans}");
                }
            }
            catch (Exception)
            {
                // Any failure, including the service call or starting the browser, ends in this
                // same alert without the exception text.
                RadWindow.Alert(new DialogParameters
                {
                    Header = "Brak rejestracji",
                    Content =
                                     $"\nWystąpił błąd rejestracji transakcji w systemie. " +
                                     $"\nSkontaktuj się z dostawcą oprogramowania"
                });
            }
        }

        /// <summary>
        /// Builds one menu item per theme, each bound to radMenuTheme with its header as the
        /// parameter. Item names use the index in the full list, so if Crystal sits at index 2 the
        /// names run btnTheme_0, btnTheme_1, btnTheme_3.
        /// </summary>
        private void ZaladujTheme()
        {
            try
            {
                var va = new List<RadMenuItem>();

                for (int i = 0; i < ThemeClass.ListaTheme.Count(); i++)
                {
                    var x = ThemeClass.ListaTheme[i];
                    var d = new RadMenuItem();
                    d.Name = "btnTheme_" + i.ToString();
                    d.Header = x.Name;
                    d.Command = radMenuTheme;
                    d.CommandParameter = d.Header;
                    va.Add(d);
                }

                // Crystal is left out of the menu.
                ListaTheme = va.Where(x => (string)x.Header != "Crystal").ToList();
            }
            catch { }
        }

        private void RadMenuUstawienia(object obj)
        {

        }

        /// <summary>
        /// Shows About only when the licence loads; otherwise, or on any exception, nothing is
        /// shown. The dialog gets name plus version as its title, while the licence lookup uses the
        /// plain name, as SprawdzLicencje does.
        /// </summary>
        private void RadMenuAbout(object obj)
        {
            try
            {
                var NIP = Nexo.DajNIP(Settings.Default.sSqlConn);
                var nazwaProgramu = $"{Settings.Default.Nazwa} ver {Settings.Default.Wersja}";

                var wersjaProgramu = Settings.Default.Wersja;
                var Klient = Nexo.DajNazwe(Settings.Default.sSqlConn);

                Licencja licencja = new Licencja(NIP, Settings.Default.Nazwa, wersjaProgramu);
                if (licencja.WczytajDaneLicencjiDB(Settings.Default.sSqlConn, true))
                {
                    string tryb = licencja.CzyDemo ? "Demo" : "Pełna";

                    DlaNexo_WPF.Views.About About = new DlaNexo_WPF.Views.About(Klient, nazwaProgramu, licencja.Dystrybutor, licencja.NrLicencji, licencja.IleStanowisk.ToString(), licencja.DajDateLicencji, tryb)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    About.ShowDialog();
                }
            }
            catch { }

        }

        /// <summary>
        /// Runs four scripts from the resources against the shared Settings.Default.sSqlConn. It
        /// runs on every true assignment of CzyJestLicencja and is skipped while sConStr is empty.
        /// Any exception is swallowed.
        /// </summary>
        private void InstalujSQL()
        {
            try
            {

                if (!string.IsNullOrEmpty(sConStr))
                {
                    if (Settings.Default.sSqlConn.State != ConnectionState.Open)
                    {
                        Settings.Default.sSqlConn.Open();
                    }
                    Pomocne.Pomocne.RunSQL(Settings.Default.sSqlConn, Properties.Resources._Zapisz_Parametr_, false);
                    Pomocne.Pomocne.RunSQL(Settings.Default.sSqlConn, Properties.Resources._Pobierz_Parametr_, false);
                    Pomocne.Pomocne.RunSQL(Settings.Default.sSqlConn, Properties.Resources._Pobierz_Liste_Parametrow_, false);
                    Pomocne.Pomocne.RunSQL(Settings.Default.sSqlConn, Properties.Resources._Usun_Parametr_, false);
                    // The connection is closed afterwards even if it was already open on entry.
                    if (Settings.Default.sSqlConn.State == ConnectionState.Open)
                    {
                        Settings.Default.sSqlConn.Close();
                    }
                }
            }
            catch { }

        }

        /// <summary>
        /// The NIP is read through the decrypted connection string and the licence through
        /// Settings.Default.sSqlConn. Valid means loaded with DataWaznosci on or after today:
        /// expiry today passes, expiry yesterday does not. Both outcomes save to Settings and set
        /// CzyJestLicencja, and the caller then copies StatusLicencji into lblMenuStatus.
        /// </summary>
        void SprawdzLicencje()
        {
            try
            {
                var NIP = Nexo.DajNIP(Szyfrowanie.Deszyfrujv2(Settings.Default.sConnS));
                var nazwaProgramu = Settings.Default.Nazwa;

                var wersjaProgramu = Settings.Default.Wersja;

                Licencja licencja = new Licencja(NIP, nazwaProgramu, wersjaProgramu);
                if (licencja.WczytajDaneLicencjiDB(Settings.Default.sSqlConn, true) && licencja.DataWaznosci >= DateTime.Today)
                {
                    Settings.Default.StatusLicencji = licencja.CzyDemo ? $"Licencja Demo ważna do: {licencja.DataWaznosci.ToShortDateString()}" : $"Licencja ważna do: {licencja.DataWaznosci.ToShortDateString()}";
                    Settings.Default.CzyDemo = licencja.CzyDemo;
                    Settings.Default.AktywnaLicencja = true;
                    Settings.Default.LicencjaDoKiedy = licencja.DataWaznosci;
                    Settings.Default.Save();
                    CzyJestLicencja = true;
                }
                else
                {
                    Settings.Default.StatusLicencji = $"Licencja wygasła! Ważna do dnia: {licencja.DataWaznosci.ToString()}";
                    Settings.Default.AktywnaLicencja = false;
                    Settings.Default.LicencjaDoKiedy = licencja.DataWaznosci;
                    Settings.Default.Save();
                    CzyJestLicencja = false;
                }

                // Reached on both outcomes, so a completed check enables connecting even for an
                // expired licence. RadMenuPolacz then reports "Brak licencji".
                PobranaLicencja = true;
            }
            catch
            {
                // A check that fails leaves this database without a valid licence.
                Settings.Default.StatusLicencji = "Brak ważnej licencji";
                // PobranaLicencja and LicencjaDoKiedy are left as they were here.
                Settings.Default.AktywnaLicencja = false;
                Settings.Default.Save();
                CzyJestLicencja = false;
            }

        }

        /// <summary>
        /// Łączy wszystkie połączenia i loguje do aplikacji
        /// </summary>
        private bool ZalogujDoSfery()
        {
            // Runs on a worker thread. It returns true when Sfera is already running, without
            // logging in again, or when a start and login leave it running. It returns false when
            // sConStr or sUser is empty, when Sfera does not come up, or on any exception.
            try
            {
                // status is raised before the first animation starts so that its loop runs. It is
                // dropped after each stage, which ends that stage's animation.
                status = true;
                if (sConStr.Length > 0 && sUser.Length > 0)
                {
                    bool czyOdpaloa = NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona();

                    if (!czyOdpaloa)
                    {
                        // Not awaited: the animation runs alongside the start-up until status
                        // turns false.
                        Task.Run(() => { UstawStatusPlywajacy("Łączenie z bazą danych "); });

                        // Read as the licence check reads it: each value is everything after its first '='.
                        var polaczenie = PolaczenieNexo.Odczytaj(sConStr);
                        // SQL login passes the stored user and password; the Windows branch passes
                        // true with empty credentials.
                        if (polaczenie.LogowanieSQL) //SQL
                        {
                            NexoHelperClass.Core.NexoHelperClass.UruchomSfere(polaczenie.Serwer, polaczenie.Baza, false, polaczenie.User, polaczenie.Haslo);
                        }
                        else //Windows
                        {
                            NexoHelperClass.Core.NexoHelperClass.UruchomSfere(polaczenie.Serwer, polaczenie.Baza, true, "", "");
                        }
                        status = false;
                        // For example, "7|op|x" gives id 7 for the login lookup, "op" for the
                        // status line and "x" as the second login argument. Fewer than three parts
                        // throws, and the catch below handles it.
                        var zalogowanyUserID = sUser.Split('|');
                        if (NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                        {
                            // The pause is longer than the 300 ms animation step, so the first
                            // animation sees status false and exits before status is raised again.
                            // Otherwise it would keep running alongside the second one.
                            Thread.Sleep(1000);
                            status = true;
                            Task.Run(() => { UstawStatusPlywajacy("Połączono z bazą danych/ Łączenie ze Sferą "); });
                            // Convert.ToInt32 throws on a non-numeric id, which ends in the catch
                            // below.
                            NexoHelperClass.Core.NexoHelperClass.ZalogujOperatoraSfery(Nexo.DajLoginDla(Convert.ToInt32(zalogowanyUserID[0]), sConStr), zalogowanyUserID[2]);
                            status = false;
                            // For the same reason, this pause lets the login animation exit so
                            // that no dot frame overwrites the final message.
                            Thread.Sleep(1000);
                            lblStatus = $"Połączono do bazy: {polaczenie.Baza} | Zalogowano użytkownika: {zalogowanyUserID[1]}";
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }


                }
                // Reached when sConStr or sUser is empty, or when Sfera is not running after the
                // start attempt.
                lblStatus = $"Brak połączenia ze Sferą";

            }
            catch (Exception)
            {
                status = false;
                // A failed start or login leaves no half-open Sfera, so the next Połącz starts afresh.
                NexoHelperClass.Core.NexoHelperClass.ZakonczSfere();
                lblStatus = "Sprawdź parametry połączenia z Subiekt nexo";
            }
            return false;
        }

        /// <summary>
        /// Cycles lblStatus through the message followed by one to four dots, one frame every czas
        /// milliseconds; with the default 300, a full cycle takes 4 × 300 = 1200 ms. status is
        /// checked after every sleep, so the loop stops without writing another frame. If status is
        /// false on entry, nothing is written.
        /// </summary>
        void UstawStatusPlywajacy(string komunikat, int czas = 300)
        {
            while (status)
            {
                var kom = komunikat;
                lblStatus = kom + " .";
                Thread.Sleep(czas);
                if (!status) { break; }
                lblStatus = kom + " . .";
                Thread.Sleep(czas);
                if (!status) { break; }
                lblStatus = kom + " . . .";
                Thread.Sleep(czas);
                if (!status) { break; }
                lblStatus = kom + " . . . .";
                Thread.Sleep(czas);
                if (!status) { break; }
            }
        }

        #region RaisePropertyChanged/OnPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Metoda odświeżająca kontrolkę danych(text/binding...) jeżeli mamy właściwości z kalsy <see cref="INotifyPropertyChanged"/>)
        /// </summary>
        /// <param name="propertyName">Właściwość</param>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Runs on the calling thread, which for lblStatus is a worker thread during login.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }



        #endregion


    }
}
