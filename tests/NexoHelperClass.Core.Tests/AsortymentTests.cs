using Xunit;

namespace NexoHelperClass.Core.Tests
{
    public class AsortymentTests
    {
        [Fact]
        public void SzukaPoSymboluINazwieANiejednoznacznaNazwaDajeNull()
        {
            Nexo.Start();
            var mlotek = Nexo.Towar("M1", "Młotek");
            Nexo.Towar("S1", "Śruba");
            Nexo.Towar("S2", "Śruba");

            Assert.Equal(mlotek.Id, NexoHelperClass.Asortyment_Szukaj("M1").Id);
            Assert.Equal(mlotek.Id, NexoHelperClass.Asortyment_Szukaj("Młotek", NexoRozpoznajTowarPo.Nazwa).Id);
            Assert.Null(NexoHelperClass.Asortyment_Szukaj("Śruba", NexoRozpoznajTowarPo.Nazwa));
        }
    }
}
