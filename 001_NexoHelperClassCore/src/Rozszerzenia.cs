using InsERT.Mox.ObiektyBiznesowe;
using System;

namespace NexoHelperClass.Core
{
    /// <summary>
    /// Rozszerzenia obiektów biznesowych Sfery: błędy ostatniego nieudanego zapisu
    /// </summary>
    public static class Rozszerzenia
    {
        /// <summary>
        /// Treść błędów wypisanych ostatnio przez WypiszBledy (null gdy wyczyszczone)
        /// </summary>
        public static string bledy { get; set; }

        /// <summary>
        /// Zbiera błędy obiektu biznesowego (po nieudanym Zapisz) do bledy, po jednym w linii
        /// </summary>
        public static void WypiszBledy(this IObiektBiznesowy obiekt)
        {
            bledy = String.Join("\n", obiekt.Bledy);
        }

        /// <summary>
        /// Zwraca błędy zebrane przez WypiszBledy
        /// </summary>
        public static string getBledy()
        {
            return bledy;
        }
    }
}
