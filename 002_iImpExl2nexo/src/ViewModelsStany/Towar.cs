/*
 * A plain record for one product, with no behaviour: text fields, two decimal warehouse amounts
 * and a list of KodDostawy entries.
 */
using System.Collections.Generic;

namespace i_ImpExl2nexo.ViewModelsStany
{
    public class Towar
    {
        public string WyszukujPo { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string KodKreskowy { get; set; }
        public string JM { get; set; }
        public decimal CenaMagazynowa { get; set; }
        public decimal WartoscMagazynowa { get; set; }
        public List<KodDostawy> KodyDostawy { get; set; }
    }
}
