/*
 * Checks the lookups over warehouses, document categories and delivery methods against records
 * this test adds after Nexo.Start. The returned lists come back sorted by name, and a delivery
 * method is found by its exact name.
 */
using InsERT.Moria.Dokumenty.Logistyka;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Warehouses, document categories, delivery methods.</summary>
    public class SlownikiTests
    {
        [Fact]
        public void MagazynyKategorieISposobyDostawy()
        {
            Nexo.Start();
            // MAG2 is added before MAG1, so the expected order MAG1, MAG2 shows that LadujMagazyny
            // sorts by name and does not keep the order the records were added in.
            Nexo.Magazyn("MAG2");
            Nexo.Magazyn("MAG1");
            Nexo.Dodaj(Nexo.M<IKategorieDokumentow>().Utworz(), k => k.Nazwa = "Zwrot");
            Nexo.Dodaj(Nexo.M<IKategorieDokumentow>().Utworz(), k => k.Nazwa = "Allegro");
            var kurier = Nexo.Dodaj(Nexo.M<ISposobyDostaw>().Utworz(), s => s.Nazwa = "Kurier");

            Assert.Equal(new[] { "MAG1", "MAG2" }, NexoHelperClass.LadujMagazyny());
            // "brak" is never added by this test, yet it is listed between Allegro and Zwrot in
            // alphabetical order along with the added categories.
            Assert.Equal(new[] { "Allegro", "brak", "Zwrot" }, NexoHelperClass.LadujKategorieDokumentow());
            Assert.Same(kurier, NexoHelperClass.SposobDostawySzukaj("Kurier"));
            // A name with no match gives null rather than throwing, so callers must check the
            // result.
            Assert.Null(NexoHelperClass.SposobDostawySzukaj("Poczta"));
        }
    }
}
