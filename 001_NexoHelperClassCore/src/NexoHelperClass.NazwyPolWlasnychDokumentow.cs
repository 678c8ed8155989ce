/*
 * Collects the names of the advanced custom fields defined for a given document type, placing a
 * "Brak" entry first so the list can be used directly as a set of choices.
 */
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Narzedzia;
using InsERT.Moria.Sfera;
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.PolaWlasne2;

namespace NexoHelperClass.Core
{
    public static partial class NexoHelperClass
    {
        /// <summary>
        /// Only DokumentDS and DokumentWZ are looked up; any other type returns just the "Brak"
        /// entry.
        /// </summary>
        public static List<string> NazwyZaawansowanychPolWlasnychDokumenty(TypDokumentuNexo rodzaj_dokumentu)
        {
            List<string> wartosci = new List<string>();
            wartosci.Add("Brak");
            try
            {
                // If this check fails, the list keeps only the "Brak" entry.
                if (CzySferaUruchomiona())
                {

                    if (rodzaj_dokumentu == TypDokumentuNexo.DokumentDS)
                    {
                        // The field definitions are requested for the model type DokumentDS, and
                        // only their Nazwa values are kept, in the order the service returns them.
                        var serwis = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                        var wartoscLista = serwis.PobierzZaawansowanePolaWlasne(typeof(InsERT.Moria.ModelDanych.DokumentDS)).Select(x => x.Nazwa).ToList();

                        for (int i = 0; i < wartoscLista.Count; i++)
                        {
                            wartosci.Add(wartoscLista[i]);
                        }
                    }
                    else if (rodzaj_dokumentu == TypDokumentuNexo.DokumentWZ)
                    {
                        var serwis = Sfera.PodajObiektTypu<IZaawansowanePolaWlasne>();
                        var wartoscLista = serwis.PobierzZaawansowanePolaWlasne(typeof(InsERT.Moria.ModelDanych.DokumentWZ)).Select(x => x.Nazwa).ToList();

                        for (int i = 0; i < wartoscLista.Count; i++)
                        {
                            wartosci.Add(wartoscLista[i]);
                        }
                    }

                }


            }
            catch (System.Exception ex)
            {
               

                // Callers receive a plain Exception carrying only the message; the original
                // exception is not attached as the inner exception.
                throw new Exception(ex.Message);
            }

            // For example, DS with fields "A" and "B" returns ["Brak", "A", "B"].
            return wartosci;
        }
    }
}
