/*
 * A plain record with no behaviour: text fields, a decimal stock amount Stan, an expiry date kept
 * as text and an int Linia.
 */
using InsERT;

namespace i_ImpExl2nexo.ViewModelsStany
{
    public class KodDostawy 
    {
        public string Mag { get; set; }
        public string Sym { get; set; }
        public string Kod { get; set; }
        public decimal Stan { get; set; }
        public string TerminWaznosci { get; set; }
        public string OpisDostawy { get; set; }
        public int Linia { get; set; }
    }

}
