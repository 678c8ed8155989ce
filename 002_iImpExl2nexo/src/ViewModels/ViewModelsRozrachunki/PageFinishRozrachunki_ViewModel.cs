/*
 * Runs the last step of the import wizard. It takes the column mapping object from the property
 * grid, and on finish writes the rows of TablicaDanych into nexo one at a time through
 * OperacjeNexoRozrachunki.ZapiszKartoteke on a background task. FinishButton_Click refuses to
 * start while a run is in progress or when the nexo sphere is not running, and otherwise starts
 * FinishAction. FinishAction drives the progress-bar properties, keeps one log line per written
 * row and ends with a summary taken from the static counters. The TrwaWczytywanie flag is the
 * state shared by the click handler and the worker, and the log list is shared with the log viewer
 * command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DlaNexo_WPF.ViewModels.Commands;
using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.Models.ModelsRozrachunki;
using i_ImpExl2nexo.Views;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.ViewModels.ViewModelsRozrachunki
{
    public class PageFinishRozrachunki_ViewModel : INotifyPropertyChanged
    {
        private PropertyClassRozrachunki _pc;
        private DataTable _dt;
        public RadWizard WP { get; set; }
        public ICommand ZobaczExcel { get; set; }
        public ICommand ZobaczLogi { get; set; }
        public ICommand ZapiszProfil { get; set; }
        /// <summary>
        /// Replaced by a new list at the start of each run, so the log window only shows lines from
        /// the latest run.
        /// </summary>
        List<string> logi = new List<string>();

        private bool _pomijaj;
        private int _maxPB;
        private int _valuePB;
        private string _statusPB;
        private Visibility _visibilityPB;
        private Visibility _visibilityButton;
        private bool _trwa;
        /// <summary>
        /// RPG.Item must be a PropertyClassRozrachunki, or the cast throws InvalidCastException.
        /// Both visibility properties start Hidden and the skip flag starts true.
        /// </summary>
        public PageFinishRozrachunki_ViewModel(ref RadPropertyGrid RPG, ref RadWizard wp)
        {
            MappingColumns = (PropertyClassRozrachunki)RPG.Item;
            WP = wp;
            ZobaczExcel = new RelayCommand(radMapowanie_Click);
            ZobaczLogi = new RelayCommand(ZobaczLogi_Click);
            ZapiszProfil = new RelayCommand(ZapiszProfil_Click);
            WyciaganieDanychWgMapingu();
            Pomijaj = true;
            TrwaWczytywanie = false;
            VisibilityProgressBar = Visibility.Hidden;
            VisibilityButton = Visibility.Hidden;
        }

        public PropertyClassRozrachunki MappingColumns
        {
            get => _pc;
            set => _pc = value;
        }

        public DataTable TablicaDanych
        {
            get => _dt;
            set => _dt = value;
        }

        /// <summary>
        /// Passed unchanged to every ZapiszKartoteke call; unlike the progress properties it raises
        /// no PropertyChanged.
        /// </summary>
        public bool Pomijaj
        {
            get => _pomijaj;
            set => _pomijaj = value;
        }

        public int MaxProgressBar
        {
            get => _maxPB;
            set
            {
                _maxPB = value;
                OnPropertyChanged(nameof(MaxProgressBar));
            }
        }

        /// <summary>
        /// When the value reaches MaxProgressBar, VisibilityButton becomes Visible. The comparison
        /// uses the maximum as set at that moment, so with a maximum of 5 the button appears on the
        /// fifth successful row.
        /// </summary>
        public int ValueProgressBar
        {
            get => _valuePB;
            set
            {
                _valuePB = value;
                if (value == MaxProgressBar)
                {
                    VisibilityButton = Visibility.Visible;
                }

                OnPropertyChanged(nameof(ValueProgressBar));
            }
        }

        public string StatusProgressBar
        {
            get => _statusPB;
            set
            {
                _statusPB = value;
                OnPropertyChanged(nameof(StatusProgressBar));
            }
        }

        public Visibility VisibilityProgressBar
        {
            get => _visibilityPB;
            set
            {
                _visibilityPB = value;
                OnPropertyChanged(nameof(VisibilityProgressBar));
            }
        }

        public Visibility VisibilityButton
        {
            get => _visibilityButton;
            set
            {
                _visibilityButton = value;
                OnPropertyChanged(nameof(VisibilityButton));
            }
        }

        /// <summary>
        /// Read by FinishButton_Click to refuse a second run; it raises no change notification and
        /// is cleared only at the end of FinishAction.
        /// </summary>
        public bool TrwaWczytywanie
        {
            get => _trwa;
            set => _trwa = value;
        }

        #region "Metody"

        private void radMapowanie_Click(object obj)
        {
            PodgladMapowania oMappingWindow = new PodgladMapowania(TablicaDanych)
            {
                Owner = Application.Current.MainWindow
            };
            oMappingWindow.ShowDialog();
        }

        /// <summary>
        /// Shows the lines of the last run joined with newlines; any failure while opening the
        /// window is swallowed.
        /// </summary>
        private void ZobaczLogi_Click(object obj)
        {
            try
            {
                Logi win = new Logi(string.Join("\n", logi.ToArray()))
                {
                    Owner = Application.Current.MainWindow
                };
                win.ShowDialog();
            }
            catch
            {
                // ignored
            }
        }

        private void ZapiszProfil_Click(object obj)
        {
        }

        /// <summary>
        /// Builds a select list from every public property of the mapping object. A property whose
        /// value is empty is skipped, and each of the others becomes "[column] as [property]",
        /// joined by commas. For example, Kwota mapped to column Suma gives "SELECT [Suma] as
        /// [Kwota]".
        /// </summary>
        private void WyciaganieDanychWgMapingu()
        {
            try
            {
                string selectString = "SELECT ";
                int ileDodano = 0;
                foreach (PropertyInfo p in MappingColumns.GetType().GetProperties())
                {
                    string suffix = $" as [{p.Name}]";

                    string fix = $"[{p.GetValue(MappingColumns, null)}]";

                    // The value has already been wrapped in brackets, so the brackets are stripped
                    // to test whether it is empty; a null value formats as an empty string in the
                    // interpolation.
                    if (String.IsNullOrEmpty(fix.Replace("[", "").Replace("]", ""))) continue;

                    selectString += ileDodano == 0 ? (fix + suffix) : " , " + (fix + suffix);
                    ileDodano++;
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Errors from the awaited task are swallowed by the catch. The flag is set before
        /// Task.Run, so a click made while the run is going is refused by the first check.
        /// </summary>
        public async void FinishButton_Click()
        {
            try
            {
                if (TrwaWczytywanie)
                {
                    MessageBox.Show("Trwa wczytywanie danych do nexo\n" +
                                    "Spróbuj ponownie później","Zapis do nexo");
                    return;
                }

                if (!NexoHelperClass.Core.NexoHelperClass.CzySferaUruchomiona())
                {
                    MessageBox.Show("Brak połączenia ze sferą nexo !", "Sfera nexo");
                    return;
                }

                TrwaWczytywanie = true;
                // FinishAction runs on a thread-pool thread, so the property setters it calls
                // raise PropertyChanged from that thread.
                await Task.Run(() => FinishAction());
            }
            catch
            {
                // ignored
            }
        }
        private void FinishAction()
        {
            try
            {
                TrwaWczytywanie = true;
                // The counters are static on OperacjeNexoRozrachunki; they are reset here before
                // the summary at the end reads them.
                OperacjeNexoRozrachunki.iIlePominieto = 0;
                OperacjeNexoRozrachunki.iIleWczytano = 0;
                logi = new List<string>();
                BinClass oBin = new BinClass();
                DataTable dane = TablicaDanych;
                List<string> listaWartosci = oBin.DajWartosciObiektuJakoListaString(MappingColumns);
                ValueProgressBar = 0;
                VisibilityProgressBar = Visibility.Visible;
                // Demo mode caps the run at 5 rows whatever the row count; otherwise every row of
                // the table is processed.
                int il = i_ImpExl2Nexo.Properties.Settings.Default.CzyDemo ? 5 : dane.Rows.Count;

                if (i_ImpExl2Nexo.Properties.Settings.Default.CzyDemo)
                {
                    MessageBox.Show("Wersja demo ograniczona do 5 wierszy", "Licencja demo",MessageBoxButton.OK,MessageBoxImage.Warning);
                }
                MaxProgressBar = il;
                for (int i = 0; i < il; i++)
                {
                    try
                    {
                        string log = "";
                        // The position shown comes from ValueProgressBar, which advances only
                        // after a successful write, so it counts written rows rather than the loop
                        // index.
                        StatusProgressBar = $"Wczytywanie {ValueProgressBar + 1} z {MaxProgressBar}";
                        OperacjeNexoRozrachunki.ZapiszKartoteke(dane.Rows[i], Pomijaj, listaWartosci,out log);
                        ValueProgressBar++;
                        logi.Add(log);
                    }
                    catch (Exception e)
                    {
                        // A failing row asks whether to stop. Yes ends the loop, while No moves on
                        // to the next row without adding a log line or a progress step.
                        if (MessageBox.Show("Bład podczas wczytywania danych\n\n"
                                            + e.Message + "\n\nCzy zatrzymać wczytywanie?","Błąd",
                                            MessageBoxButton.YesNo,MessageBoxImage.Error) == MessageBoxResult.Yes)
                            break;
                    }

                }

                StatusProgressBar = $"Wczytano: {OperacjeNexoRozrachunki.iIleWczytano.ToString()} Pominięto: {OperacjeNexoRozrachunki.iIlePominieto.ToString()}";
            }
            catch(Exception e)
            {
                MessageBox.Show($"Błąd przy zapisywaniu danych do nexo\n{e.Message}","Bład ");
            }
            // Placed outside the try, so the guard is cleared even after the outer catch has shown
            // an error.
            TrwaWczytywanie = false;
        }

#endregion
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
