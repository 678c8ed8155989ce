// Stand-in for the vendor's licence web service (the LicGen_v4 proxy): it refuses every request,
// so no licence is issued or bought here.
using System;
using System.Net;

namespace DlaNexo_WPF.GenLicWS_v4
{
    public partial class LicGen_v4
    {
        /// <summary>
        /// Opens a purchase transaction for the program (nrIdent) and the company NIP.
        /// </summary>
        public Guid StartTransakcji(string nrIdent, string nip, string numerSeryjny, string opis)
        {
            throw Odmowa();
        }

        /// <summary>
        /// Issues the licence of the program (nrIdent) for the company NIP.
        /// </summary>
        public DaneLicencji PobierzLicencje(string nrIdent, string nip, string nrLicencji, string program, string wersja)
        {
            throw Odmowa();
        }

        private static WebException Odmowa()
        {
            return new WebException("Serwer licencji odmówił.", WebExceptionStatus.ProtocolError);
        }
    }

    /// <summary>
    /// A licence as the service issues it.
    /// </summary>
    public partial class DaneLicencji
    {
        public string Licencja { get; set; }
        public bool CzyDemo { get; set; }
        public DateTime DataWaznosci { get; set; }
        public int IleStanowisk { get; set; }
        public string NrLicencji { get; set; }
        public string DaneDystrybutora { get; set; }
    }
}
