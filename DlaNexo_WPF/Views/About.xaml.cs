/*
 * Shows the program and its licence data. The constructor copies the seven strings into the text
 * blocks one to one, as the caller formatted them, and nothing updates them afterwards.
 */
using System.Windows;

namespace DlaNexo_WPF.Views
{
    /// <summary>
    /// O programie: program i dane jego licencji.
    /// </summary>
    public partial class About : Window
    {
        public About(string klient, string program, string dystrybutor, string nrLicencji, string ileStanowisk, string dataLicencji, string tryb)
        {
            InitializeComponent();
            lblKlient.Text = klient;
            lblProgram.Text = program;
            lblDystrybutor.Text = dystrybutor;
            lblNrLicencji.Text = nrLicencji;
            lblIleStanowisk.Text = ileStanowisk;
            lblData.Text = dataLicencji;
            lblTryb.Text = tryb;
        }
    }
}
