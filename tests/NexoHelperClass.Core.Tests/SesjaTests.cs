using System;
using InsERT.Moria.Uzytkownicy;
using Xunit;

namespace NexoHelperClass.Core.Tests
{
    /// <summary>Sessions. No other test signs in, so bZalogowano is false until this one does.</summary>
    public class SesjaTests
    {
        [Fact]
        public void StartLogowanieIZakonczenieSfery()
        {
            Nexo.Start();
            Assert.True(NexoHelperClass.CzySferaUruchomiona());
            var jan = Nexo.Dodaj(Nexo.M<IUzytkownicy>().Utworz(), u => { u.Login = "jan"; u.Haslo = "tajne"; });

            // A wrong password by Guid is refused too, and the session is kept.
            Assert.Throws<ArgumentException>(() => NexoHelperClass.ZalogujOperatoraSfery(jan.Id, "zle"));
            Assert.True(NexoHelperClass.CzySferaUruchomiona());
            Assert.True(NexoHelperClass.ZalogujOperatoraSfery(jan.Id, "tajne"));
            Assert.True(NexoHelperClass.bZalogowano);

            // A rejected password keeps the session, so the caller can retry.
            var ex = Assert.Throws<Exception>(() => NexoHelperClass.ZalogujOperatoraSfery("jan", "zle"));
            Assert.Equal("Nieprawidłowe hasło użytkownika.", ex.Message);
            Assert.True(NexoHelperClass.CzySferaUruchomiona());
            Assert.True(NexoHelperClass.ZalogujOperatoraSfery("jan", "tajne"));

            // Ending the session disposes its handle.
            var uchwyt = NexoHelperClass.Sfera;
            NexoHelperClass.ZakonczSfere();
            Assert.False(NexoHelperClass.CzySferaUruchomiona());
            Assert.Throws<ObjectDisposedException>(() => uchwyt.PodajObiektTypu<IUzytkownicy>());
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
