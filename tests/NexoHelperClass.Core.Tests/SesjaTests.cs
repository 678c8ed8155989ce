using System;
using InsERT.Moria.Uzytkownicy;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>A: sessions. No other test signs in, so bZalogowano is false until this one does.</summary>
    public class SesjaTests
    {
        [Fact]
        public void StartLogowanieIZakonczenieSfery()
        {
            Nexo.Start();
            Assert.True(NexoHelperClass.CzySferaUruchomiona());
            var jan = Nexo.Dodaj(Nexo.M<IUzytkownicy>().Utworz(), u => { u.Login = "jan"; u.Haslo = "tajne"; });

            Assert.True(NexoHelperClass.ZalogujOperatoraSfery(jan.Id, "tajne"));
            Assert.True(NexoHelperClass.bZalogowano);

            // A rejected password keeps the session, so the caller can retry.
            var ex = Assert.Throws<Exception>(() => NexoHelperClass.ZalogujOperatoraSfery("jan", "zle"));
            Assert.Equal("Nieprawidłowe hasło użytkownika.", ex.Message);
            Assert.True(NexoHelperClass.CzySferaUruchomiona());
            Assert.True(NexoHelperClass.ZalogujOperatoraSfery("jan", "tajne"));

            NexoHelperClass.ZakonczSfere();
            Assert.False(NexoHelperClass.CzySferaUruchomiona());
        }

        [Fact]
        public void StartZOdebranymiDanymiIBezBazy()
        {
            Nexo.Start();
            var baza = NexoHelperClass.PodajPolaczenie().Database;
            NexoHelperClass.UruchomSfere();
            Assert.Equal(baza, NexoHelperClass.PodajPolaczenie().Database);

            Assert.Throws<Exception>(() => NexoHelperClass.UruchomSfere("(local)", ""));
            Assert.False(NexoHelperClass.CzySferaUruchomiona());
        }
    }
}
