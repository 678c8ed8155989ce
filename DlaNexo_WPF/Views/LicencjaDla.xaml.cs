using DlaNexo_WPF.GenLicWS_v4;
using System;
using System.Windows;

namespace DlaNexo_WPF.Views
{
    /// <summary>
    /// Pobiera licencję programu dla firmy z serwera licencji. Po pobraniu Licencja i pozostałe
    /// dane licencji są wypełnione; bez licencji Licencja zostaje pusta.
    /// </summary>
    public partial class LicencjaDla : Window
    {
        public LicencjaDla()
        {
            InitializeComponent();
        }

        public string NrLicencji { get; set; }
        public string Program { get; set; }
        public string Wersja { get; set; }
        public string Klient { get; set; }
        public string NIP { get; set; }
        public Guid GuidProgramu { get; set; }

        public string Licencja { get; private set; }
        public bool CzyDemo { get; private set; }
        public DateTime DataWaznosci { get; private set; }
        public int IleStanowisk { get; private set; }
        public string DaneDystrybutora { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The caller sets the properties after the constructor, so they are bound only now.
            DataContext = this;
        }

        private void btnPobierz_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DaneLicencji dane = new LicGen_v4().PobierzLicencje(GuidProgramu.ToString(), NIP, NrLicencji, Program, Wersja);
                Licencja = dane.Licencja;
                CzyDemo = dane.CzyDemo;
                DataWaznosci = dane.DataWaznosci;
                IleStanowisk = dane.IleStanowisk;
                NrLicencji = dane.NrLicencji;
                DaneDystrybutora = dane.DaneDystrybutora;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Nie pobrano licencji: {ex.Message}", "Licencja");
            }
        }
    }
}
