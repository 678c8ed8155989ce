/*
 * Edits the connection to a nexo database and the nexo operator to log in as, and returns both as
 * encrypted strings. The two-argument constructor decrypts stored values into the fields. If a
 * user string is given, it also loads the operator list from the database so the stored operator
 * can be preselected. Polaczenie rebuilds the connection from the fields on every read, so loading
 * operators and saving both use what is typed at that moment. Saving requires a chosen operator
 * and then closes the dialog with DialogResult true.
 */
using System;
using System.Data;
using System.Windows;

namespace DlaNexo_WPF.Views
{
    /// <summary>
    /// Parametry połączenia z bazą nexo (serwer, baza, logowanie Windows lub SQL) i operator nexo.
    /// Po Zapisz zwraca je zaszyfrowane w Get_Connection i Get_User.
    /// </summary>
    public partial class ParametryPolaczeniaNexo : Window
    {
        public ParametryPolaczeniaNexo()
        {
            InitializeComponent();
        }

        /// <param name="polaczenie">Zaszyfrowane dane połączenia.</param>
        /// <param name="uzytkownik">Zaszyfrowany użytkownik "id|nazwa|hasło".</param>
        public ParametryPolaczeniaNexo(string polaczenie, string uzytkownik) : this()
        {
            // This reverses what btnZapisz_Click stores: Deszyfrujv2 decrypts the text, then
            // PolaczenieNexo.Odczytaj parses it.
            var p = PolaczenieNexo.Odczytaj(Szyfrowanie.Deszyfrujv2(polaczenie));
            tbSerwer.Text = p.Serwer;
            tbBaza.Text = p.Baza;
            rbSQL.IsChecked = p.LogowanieSQL;
            // Both buttons are set, so one of them is checked whichever login kind was stored.
            rbWindows.IsChecked = !p.LogowanieSQL;
            tbUser.Text = p.User;
            pbHaslo.Password = p.Haslo;
            if (!string.IsNullOrEmpty(uzytkownik))
            {
                var u = Szyfrowanie.Deszyfrujv2(uzytkownik).Split('|');
                // Loading operators queries the database with the fields just filled. A failed
                // connection or a non-numeric id is swallowed, so the dialog still opens.
                try
                {
                    ZaladujOperatorow();
                    cbOperator.SelectedValue = Convert.ToInt32(u[0]);
                }
                catch { }
                // This line is outside the try, so a decrypted value with fewer than three '|'
                // parts throws from the constructor.
                pbHasloOperatora.Password = u[2];
            }
        }

        public string Get_Connection { get; private set; }

        public string Get_User { get; private set; }

        private PolaczenieNexo Polaczenie => new PolaczenieNexo
        {
            LogowanieSQL = rbSQL.IsChecked == true,
            Serwer = tbSerwer.Text,
            User = tbUser.Text,
            Haslo = pbHaslo.Password,
            Baza = tbBaza.Text
        };

        private void ZaladujOperatorow()
        {
            // Binding the DefaultView makes each item a DataRowView, which btnZapisz_Click checks
            // for and reads Id and Identyfikator from.
            cbOperator.ItemsSource = Nexo.DajOperatorow(Polaczenie.ConnectionString()).DefaultView;
        }

        private void btnOperatorzy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ZaladujOperatorow();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Błąd połączenia z bazą: {ex.Message}", "Połączenie");
            }
        }

        private void btnZapisz_Click(object sender, RoutedEventArgs e)
        {
            // A null selection fails this pattern too, so saving without a loaded and chosen
            // operator stops here.
            if (!(cbOperator.SelectedItem is DataRowView operatorNexo))
            {
                MessageBox.Show("Wybierz operatora nexo.", "Połączenie");
                return;
            }
            Get_Connection = Szyfrowanie.Szyfrujv2(Polaczenie.ToString());
            Get_User = PolaczenieNexo.Uzytkownik(Convert.ToInt32(operatorNexo["Id"]), operatorNexo["Identyfikator"].ToString(), pbHasloOperatora.Password);
            DialogResult = true;
        }
    }
}
