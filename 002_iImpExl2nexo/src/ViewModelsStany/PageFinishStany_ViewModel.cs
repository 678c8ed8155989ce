/*
 * Runs a wizard page that reads the mapped Excel columns and writes them to nexo. The constructor
 * takes the mapping from the property grid's Item and reads the file named in settings at once, so
 * TablicaDanych is filled before any command runs. FinishButton_Click is called directly rather
 * than bound as a command, and it runs FinishAction on a worker task. FinishAction hands the table
 * and this instance to OperacjeNexoStany.ZapiszStan. Progress is reported through the bound
 * properties and the logi list.
 */
using DlaNexo_WPF.ViewModels.Commands;
using i_ImpExl2Nexo;
using i_ImpExl2nexo.ModelsStany;
using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.ViewsStany;
using Pomocne;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using Telerik.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Reflection;
using NexoHelperClass.Core;
using Properties = i_ImpExl2Nexo.Properties;

namespace i_ImpExl2nexo.ViewModelsStany
{
    public class PageFinishStany_ViewModel : INotifyPropertyChanged
    {
        #region INotifyProperty
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Passed unchanged to ZapiszStan as its last argument.
        /// </summary>
        public string typ = "PageFinsh";


        #region Private - daty
        PropertyClassStany _pc { get; set; }

        DataTable _dt { get; set; }
        bool _pomijaj { get; set; }
        int _maxPB { get; set; }

        int _valuePB { get; set; }
        string _statusPB { get; set; }
        Visibility _visibilityPB { get; set; }
        Visibility _visibilityButton { get; set; }
        bool _trwa { get; set; }
        #endregion

        /// <summary>
        /// Replaced at each load and shown by ZobaczLogi. Here only AktualizujStatus appends to it;
        /// the log string returned by ZapiszStan is not added.
        /// </summary>
        List<string> logi = new List<string>();
        public RadWizard WP { get; set; }

        public ICommand ZobaczExcel { get; set; }
        public ICommand ZobaczLogi { get; set; }
        public ICommand ZapiszProfil { get; set; }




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
        public bool Pomijaj
        {
            get
            { return _pomijaj; }
            set
            { _pomijaj = value; }
        }
        public int MaxProgressBar
        {
            get
            { return _maxPB; }
            set
            {
                _maxPB = value;
                OnPropertyChanged("MaxProgressBar");
            }
        }
        public bool TrwaWczytywanie
        {
            get
            { return _trwa; }
            set
            { _trwa = value; }
        }
        /// <summary>
        /// Reaching MaxProgressBar shows VisibilityButton. The test is equality, so setting 0 while
        /// the maximum is 0 shows it too.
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
                    VisibilityButton = Visibility.Visible;
                }
                OnPropertyChanged("ValueProgressBar");
            }
        }
        public string StatusProgressBar
        {
            get
            { return _statusPB; }
            set
            {
                _statusPB = value;

                OnPropertyChanged("StatusProgressBar");

            }
        }
        public Visibility VisibilityProgressBar
        {
            get
            { return _visibilityPB; }
            set
            {
                _visibilityPB = value;
                OnPropertyChanged("VisibilityProgressBar");
            }
        }
        public Visibility VisibilityButton
        {
            get
            { return _visibilityButton; }
            set
            {
                _visibilityButton = value;
                OnPropertyChanged("VisibilityButton");
            }
        }

        /// <summary>
        /// RPG.Item must be a PropertyClassStany, or the cast throws. Neither ref argument is
        /// reassigned; the wizard is only stored.
        /// </summary>
        public PageFinishStany_ViewModel(ref RadPropertyGrid RPG, ref RadWizard wp)
        {

            MappingColumns = (PropertyClassStany)RPG.Item;
            WP = wp;

            ZobaczExcel = new RelayCommand(radMapowanie_Click);
            ZobaczLogi = new RelayCommand(ZobaczLogi_Click);
            ZapiszProfil = new RelayCommand(ZapiszProfil_Click);
            // A read failure shows a message and leaves TablicaDanych null. A later load then
            // fails on it and reports through FinishAction's catch.
            WyciaganieDanychWgMapingu();
            Pomijaj = true;
            TrwaWczytywanie = false;
            VisibilityProgressBar = Visibility.Hidden;
            VisibilityButton = Visibility.Hidden;

        }
     
        /// <summary>
        /// Shows TablicaDanych as read by the constructor, which may be null.
        /// </summary>
        private void radMapowanie_Click(object obj)
        {
            Views.PodgladMapowania view = new Views.PodgladMapowania(TablicaDanych);
            view.Owner = (System.Windows.Controls.ContentControl)Application.Current.MainWindow;
            view.ShowDialog();
        }
        private void ZobaczLogi_Click(object obj)
        {
            try
            {
                Views.Logi logi = new Views.Logi(string.Join("\n", this.logi.ToArray()));
                logi.Owner = (System.Windows.Controls.ContentControl)Application.Current.MainWindow;
                logi.ShowDialog();
            }
            catch (Exception)
            {

            }
        }


        private void ZapiszProfil_Click(object obj)
        {
        }
        /// <summary>
        /// Same column list as the file page, but SELECT has no trailing space: mapping Symbol to
        /// Indeks gives SELECT[Indeks] as [Symbol]. Called from the constructor, a failure is shown
        /// and leaves TablicaDanych null.
        /// </summary>
        private void WyciaganieDanychWgMapingu()
        {
            try
            {
                string sql = $"SELECT";

                #region //SQL


                int iCount = 0;
                foreach (PropertyInfo prop in MappingColumns.GetType().GetProperties())
                {
                    string bind = string.Format(" as [{0}]", prop.Name);
                    string column = string.Format("[{0}]", prop.GetValue(MappingColumns, null));
                    if (!string.IsNullOrEmpty(column.Replace("[", "").Replace("]","")))
                    {
                        sql += iCount == 0 ? column + bind : " , " + column + bind;
                        iCount++;
                    }
                }
                #endregion

                DlaExcel de = new DlaExcel();
                string conn = de.GetConnectionString(Properties.Settings.Default.SciezkaDoPliku);
                TablicaDanych = de.CzytajDane(conn, sql);
                if(Properties.Settings.Default.CzyDemo)
                {
                    TablicaDanych = TopDataRow(TablicaDanych, 5);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd odczytu pliku Excel:\n\n" + ex.Message, "Błąd odczytu pliku Excel", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// TrwaWczytywanie is set before the task starts, so a repeat call gets the busy message,
        /// and anything escaping the await is swallowed.
        /// </summary>
        public async void FinishButton_Click()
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
        /// Only reads ValueProgressBar and shows the next row number: at 2 of 5 the text is
        /// Wczytywanie 3 z 5. Nothing in this class advances ValueProgressBar after the reset, so
        /// repeated calls give the same text unless it is set from outside.
        /// </summary>
        public void AktualizujStatus()
        {
            StatusProgressBar = "Wczytywanie " + (ValueProgressBar + 1).ToString() + " z " + MaxProgressBar.ToString();
            logi.Add(OperacjeNexoStany.Wynik);
        }
        /// <summary>
        /// Runs on a worker task. TrwaWczytywanie is cleared after the try block, so a failed load
        /// still allows another.
        /// </summary>
        private void FinishAction()
        {
            try
            {
                TrwaWczytywanie = true;
                OperacjeNexoStany.iIlePominieto = 0;
                OperacjeNexoStany.iIleWczytano = 0;
                logi = new List<string>();
                Models.BinClass bin = new Models.BinClass();

                DataTable dt = TablicaDanych;

                bin.DajWartosciObiektuJakoListaString(MappingColumns);
                ValueProgressBar = 0;
                VisibilityProgressBar = Visibility.Visible;

                // On a demo licence the total is at most 5; the table was already cut to five rows
                // when read.
                int count = Properties.Settings.Default.CzyDemo ? Math.Min(5, dt.Rows.Count) : dt.Rows.Count;

                if (Properties.Settings.Default.CzyDemo)
                {
                    MessageBox.Show("Wersja demo ograniczona do 5 wierszy", "Licencja demo", MessageBoxButton.OK, MessageBoxImage.Warning);
                }


                MaxProgressBar = count;
                ValueProgressBar = 0;
                string strLog = "";
                StatusProgressBar = "Wczytywanie " + (ValueProgressBar + 1).ToString() + " z " + MaxProgressBar.ToString();
                // This instance goes in the fifth argument and null in the sixth, the reverse of
                // the file-choice page.
                OperacjeNexoStany.ZapiszStan(dt, Pomijaj, count, out strLog,this,null, typ);
                StatusProgressBar = "Wczytano: " + OperacjeNexoStany.iIleWczytano + " Pominięto: " + OperacjeNexoStany.iIlePominieto;
            }


            catch (Exception ex)
            {
                MessageBox.Show("Błąd przy zapisywaniu danych do nexo\n" + ex.Message, "Bład ");

            }
            TrwaWczytywanie = false;
        }
        /// <summary>
        /// Returns a copy with the same schema and at most the first count rows, leaving the source
        /// unchanged. For 8 rows and count 5 it returns rows 0 to 4.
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
