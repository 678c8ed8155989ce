using System;
using InsERT.Moria.Uzytkownicy;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    public class SesjaTests
    {
        [Fact]
        public void StartLogowanieIZakonczenieSfery()
        {
            Nexo.Start();
            Assert.True(NexoHelperClass.CzySferaUruchomiona());
            Nexo.Dodaj(Nexo.M<IUzytkownicy>().Utworz(), u => { u.Login = "jan"; u.Haslo = "tajne"; });

            // A rejected password keeps the session, so the caller can retry.
            var ex = Assert.Throws<Exception>(() => NexoHelperClass.ZalogujOperatoraSfery("jan", "zle"));
            Assert.Equal("Nieprawidłowe hasło użytkownika.", ex.Message);
            Assert.True(NexoHelperClass.CzySferaUruchomiona());

            Assert.True(NexoHelperClass.ZalogujOperatoraSfery("jan", "tajne"));
            Assert.True(NexoHelperClass.bZalogowano);
            NexoHelperClass.ZakonczSfere();
            Assert.False(NexoHelperClass.CzySferaUruchomiona());
        }

        [Fact]
        public void StartBezBazyRzucaIZostawiaSfereZamknieta()
        {
            Nexo.Start();
            Assert.Throws<Exception>(() => NexoHelperClass.UruchomSfere("(local)", ""));
            Assert.False(NexoHelperClass.CzySferaUruchomiona());
        }
    }
}
