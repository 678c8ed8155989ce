using i_ImpExl2nexo.Models;
using i_ImpExl2nexo.ViewModels;
using System.IO;
using System.Windows;
using Telerik.Windows.Controls;

namespace i_ImpExl2nexo.Views
{
    /// <summary>
    /// Okno mapowania kolumn pliku Excel na pola klienta oraz ustawień importu
    /// </summary>
    public partial class PropertyMappingKlient : RadWindow
    {
        private PageSelectPropertyKlient_ViewModel psp;
        private ParametryClassKlient _param;

        /// <summary>
        /// Mapowanie nowego pliku, ustawienia z ustawień programu
        /// </summary>
        public PropertyMappingKlient(string filepath)
        {
            InitializeComponent();

            this.psp = new PageSelectPropertyKlient_ViewModel(filepath, ref radPropertyGrid, Mapuj);
            Ustawienia = ParametryClassKlient.DajParametry();
            this.DataContext = this.psp;
            UstawNazwePliku(filepath);
        }
        /// <summary>
        /// Mapowanie z profilu (edycja mapowania, wczytany profil)
        /// </summary>
        public PropertyMappingKlient(ProfilClassKlient PC)
        {
            InitializeComponent();

            this.psp = new PageSelectPropertyKlient_ViewModel(PC, ref radPropertyGrid, Mapuj);
            Ustawienia = PC.Parametry;
            this.DataContext = this.psp;
            UstawNazwePliku(PC.Parametry.SciezkaDoPliku);
        }

        /// <summary>
        /// Mapowanie przyjęte poleceniem Mapuj; odczytywane po zamknięciu okna, gdy DialogResult jest true
        /// </summary>
        public PropertyClassKlient PropertyMap { get; set; }

        /// <summary>
        /// Ustawienia importu; zakładka Ustawienia je edytuje, a import czyta je przez statyczne Parametry
        /// </summary>
        public ParametryClassKlient Ustawienia
        {
            get { return _param; }
            set
            {
                _param = value;
                if (value != null)
                {
                    this.tabUstawienia.DataContext = value;
                    Parametry = value;
                }
            }
        }
        /// <summary>
        /// Ustawienia ostatnio otwartego okna mapowania, czytane przez OperacjeNexoKlient.ZapiszKartoteke
        /// </summary>
        public static ParametryClassKlient Parametry { get; set; }

        /// <summary>
        /// Przyjmuje mapowanie z siatki i zamyka okno (polecenie Mapuj)
        /// </summary>
        private void Mapuj()
        {
            PropertyMap = (PropertyClassKlient)this.radPropertyGrid.Item;
            DialogResult = true;
            Close();
        }

        private void UstawNazwePliku(string fullpath)
        {
            this.Header = "Ustaw mapowanie dla pliku: " + Path.GetFileName(fullpath);
        }

        /// <summary>
        /// Zapisuje ustawienia w ustawieniach programu, skąd bierze je następne mapowanie i automapowanie
        /// </summary>
        private void Ustawienia_Zapisz(object sender, RoutedEventArgs e)
        {
            ParametryClassKlient.ZapiszParametry(_param);
        }
    }
}
