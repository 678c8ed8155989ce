// Stand-in for InsERT nexo's SDK (Sfera): clients (Podmiot), warehouses and currencies over the in-memory
// nexo database. Searches compare the stored values exactly.
// Utworz() on IMagazyny and IWaluty is how a test or an example puts in what nexo's own screens enter.
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Klienci
{
    public partial interface IPodmioty
    {
        PodmiotyDane Dane { get; }
        /// <summary>The client with this symbol, or null.</summary>
        IPodmiot Znajdz(string symbol);
        IPodmiot UtworzFirme();
    }

    public partial interface IPodmiot : IObiektBiznesowy<Podmiot> { }

    public partial class PodmiotyDane : DaneEncji<Podmiot>
    {
        internal PodmiotyDane(Baza baza) : base(baza) { }

        /// <summary>Clients that are persons.</summary>
        public IQueryable<Podmiot> WszystkieOsoby()
        {
            return Wszystkie().Where(p => p.Osoba != null);
        }

        public IQueryable<Podmiot> WyszukajWgNIP(string nip)
        {
            return Wszystkie().Where(p => p.NIP == nip);
        }

        /// <summary>Clients whose short or full name is the phrase.</summary>
        public IQueryable<Podmiot> WyszukajWgNazwy(string nazwa)
        {
            return Wszystkie().Where(p => p.NazwaSkrocona == nazwa || (p.Firma != null && p.Firma.Nazwa == nazwa));
        }

        /// <summary>The first client whose symbol, short name or NIP is the phrase.</summary>
        public Podmiot WyszukajWgSUN(string fraza)
        {
            return Wszystkie().FirstOrDefault(p => p.Symbol == fraza || p.NazwaSkrocona == fraza || p.NIP == fraza);
        }
    }

    internal partial class PodmiotyMenedzer : Menedzer<Podmiot, IPodmiot>, IPodmioty
    {
        public PodmiotyMenedzer(Uchwyt uchwyt) : base(uchwyt)
        {
            Dane = new PodmiotyDane(uchwyt.Baza);
        }

        public new PodmiotyDane Dane { get; }

        public IPodmiot Znajdz(string symbol)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(p => p.Symbol == symbol));
        }

        public IPodmiot UtworzFirme()
        {
            return Utworz(p => p.Firma = new Firma());
        }
    }

    internal partial class PodmiotBO : ObiektBiznesowy<Podmiot>, IPodmiot
    {
        public PodmiotBO(Uchwyt uchwyt, Podmiot dane) : base(uchwyt, dane) { }
    }
}

namespace InsERT.Moria.ModelOrganizacyjny
{
    public partial interface IMagazyny
    {
        DaneEncji<Magazyn> Dane { get; }
        IObiektBiznesowy<Magazyn> Utworz();
    }

    internal partial class MagazynyMenedzer : Menedzer<Magazyn, IObiektBiznesowy<Magazyn>>, IMagazyny
    {
        public MagazynyMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }
}

namespace InsERT.Moria.Waluty
{
    public partial interface IWaluty
    {
        IObiektBiznesowy<Waluta> Utworz();
        /// <summary>The currency with this symbol, or null.</summary>
        IObiektBiznesowy<Waluta> Znajdz(string symbol);
    }

    internal partial class WalutyMenedzer : Menedzer<Waluta, IObiektBiznesowy<Waluta>>, IWaluty
    {
        public WalutyMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public IObiektBiznesowy<Waluta> Znajdz(string symbol)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(w => w.Symbol == symbol));
        }
    }
}
