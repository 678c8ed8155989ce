/*
 * Groups one warehouse's items into one internal receipt.
 */
using System.Collections.Generic;

namespace i_ImpExl2nexo.ViewModelsStany
{
    class DokumentPW
    {
        public string Magazyn { get; set; }
        public List<Towar> towary { get; set; }


    }
}
