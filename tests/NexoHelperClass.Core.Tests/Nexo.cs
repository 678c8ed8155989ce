using System;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;
using Xunit;

// NexoHelperClass keeps its session in a static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Starts Sfera on a fresh database of the stand-in and puts data in through the SDK calls.</summary>
    static class Nexo
    {
        public static void Start()
        {
            NexoHelperClass.UruchomSfere("(local)", "test-" + Guid.NewGuid());
        }

        public static T M<T>()
        {
            return NexoHelperClass.Sfera.PodajObiektTypu<T>();
        }

        public static T Dodaj<T>(IObiektBiznesowy<T> obiekt, Action<T> ustaw)
        {
            using (obiekt)
            {
                ustaw(obiekt.Dane);
                Assert.True(obiekt.Zapisz(), string.Join("; ", obiekt.Bledy));
                return obiekt.Dane;
            }
        }

        public static Asortyment Towar(string symbol, string nazwa)
        {
            return Dodaj(M<IAsortymenty>().Utworz(), a => { a.Symbol = symbol; a.Nazwa = nazwa; });
        }
    }
}
