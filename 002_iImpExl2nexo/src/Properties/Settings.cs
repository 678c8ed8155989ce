using DlaNexo_WPF;
using System.Data.SqlClient;

namespace i_ImpExl2Nexo.Properties
{
    public sealed partial class Settings
    {
        private SqlConnection _sqlConn;
        private string _sqlConnS;

        /// <summary>
        /// Jedno połączenie z bazą nexo opisaną przez zaszyfrowane sConnS; po zmianie sConnS
        /// następne odwołanie daje połączenie z nową bazą.
        /// </summary>
        public SqlConnection sSqlConn
        {
            get
            {
                if (_sqlConn == null || _sqlConnS != sConnS)
                {
                    _sqlConn?.Dispose();
                    _sqlConnS = sConnS;
                    _sqlConn = new SqlConnection(PolaczenieNexo.Odczytaj(Szyfrowanie.Deszyfrujv2(sConnS)).ConnectionString());
                }
                return _sqlConn;
            }
        }
    }
}
