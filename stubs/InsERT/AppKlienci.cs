// Stand-in for InsERT nexo's SDK (Sfera): what the program's client import (Klienci) writes on a client
// (Podmiot) and the dictionaries it looks up: address types, countries, voivodeships, groups, features,
// contact kinds. The default address types and contact kinds are stored when first asked for; the other
// dictionaries give what is stored. Currencies, media (photos) and custom fields: AppAsortymenty.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.ModelDanych
{
    public partial class Podmiot
    {
        public Sygnatura Sygnatura
        {
            get { return new Sygnatura(this); }
        }

        public string Uwagi { get; set; }
        /// <summary>0 standard client, 2 prospective.</summary>
        public int StatusKlienta { get; set; }
        public bool MetodaKasowa { get; set; }
        /// <summary>Sum of the JPK procedure flags (powers of two).</summary>
        public int ProceduraJPKSprzedazy { get; set; }
        public int ProceduraJPKZakupu { get; set; }
        public ICollection<Grupa> Grupy { get; } = new List<Grupa>();
        public ICollection<Cecha> Cechy { get; } = new List<Cecha>();
        public ICollection<Kontakt> Kontakty { get; } = new List<Kontakt>();
        public PolaWlasnePodmiotu PolaWlasne { get; } = new PolaWlasnePodmiotu();
        /// <summary>Addresses added by DodajAdres.</summary>
        internal readonly List<AdresPodmiotu> Adresy = new List<AdresPodmiotu>();
    }

    /// <summary>The client's signature: the full one is its symbol.</summary>
    public partial class Sygnatura
    {
        readonly Podmiot podmiot;

        internal Sygnatura(Podmiot podmiot)
        {
            this.podmiot = podmiot;
        }

        public string PelnaSygnatura
        {
            get { return podmiot.Symbol; }
            set { podmiot.Symbol = value; }
        }
    }

    public partial class Firma
    {
        public string KRS { get; set; }
        public bool CzynnyPlatnikVat { get; set; }
    }

    public partial class PolaWlasnePodmiotu
    {
        public string PoleWlasne1 { get; set; }
        public string PoleWlasne2 { get; set; }
        public string PoleWlasne3 { get; set; }
        public string PoleWlasne4 { get; set; }
        public string PoleWlasne5 { get; set; }
        public string PoleWlasne6 { get; set; }
        public string PoleWlasne7 { get; set; }
        public string PoleWlasne8 { get; set; }
    }

    public enum TypPodmiotu
    {
    }

    public partial class Grupa : Encja
    {
        public string Nazwa { get; set; }
        public int TypPodmiotu { get; set; }
    }

    public partial class Cecha : Encja
    {
        public string Nazwa { get; set; }
        public int TypPodmiotu { get; set; }
    }

    public partial class GrupaCech : Encja
    {
    }

    public partial class RodzajKontaktu : Encja
    {
        public string Nazwa { get; set; }
    }

    public partial class Kontakt
    {
        public RodzajKontaktu Rodzaj { get; set; }
        public string Wartosc { get; set; }
        public bool Podstawowy { get; set; }
    }

    public partial class TypAdresu : Encja
    {
        public string Nazwa { get; set; }
    }

    public partial class Panstwo : Encja
    {
        public string Nazwa { get; set; }
    }

    public partial class Wojewodztwo : Encja
    {
        public string Nazwa { get; set; }
    }

    public partial class AdresPodmiotu
    {
        public TypAdresu Typ { get; set; }
        public string Nazwa { get; set; }
        public Panstwo Panstwo { get; set; }
        public SzczegolyAdresu Szczegoly { get; } = new SzczegolyAdresu();
    }

    public partial class SzczegolyAdresu
    {
        public string Ulica { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }
        public string KodPocztowy { get; set; }
        public string Miejscowosc { get; set; }
        public string Poczta { get; set; }
        public Wojewodztwo Wojewodztwo { get; set; }
    }
}

namespace InsERT.Moria.Klienci
{
    public partial interface IPodmioty
    {
        IPodmiot Znajdz(Podmiot podmiot);
    }

    public partial interface IPodmiot
    {
        /// <summary>Adds an address of the given type to the client.</summary>
        AdresPodmiotu DodajAdres(TypAdresu typ);
    }

    internal partial class PodmiotBO
    {
        public AdresPodmiotu DodajAdres(TypAdresu typ)
        {
            var adres = new AdresPodmiotu { Typ = typ };
            Dane.Adresy.Add(adres);
            return adres;
        }
    }

    public partial interface ITypyAdresu
    {
        TypyAdresuDaneDomyslne DaneDomyslne { get; }
    }

    /// <summary>The address types every nexo database holds: stored when first asked for.</summary>
    public partial class TypyAdresuDaneDomyslne
    {
        readonly Baza baza;

        internal TypyAdresuDaneDomyslne(Baza baza)
        {
            this.baza = baza;
        }

        TypAdresu Typ(string nazwa)
        {
            return baza.Domyslna(t => t.Nazwa == nazwa, () => new TypAdresu { Nazwa = nazwa });
        }

        public TypAdresu Glowny { get { return Typ("Główny"); } }
        public TypAdresu Korespondencyjny { get { return Typ("Korespondencyjny"); } }
        public TypAdresu DoWysylki { get { return Typ("Do wysyłki"); } }
    }

    internal partial class TypyAdresuMenedzer : ITypyAdresu
    {
        public TypyAdresuMenedzer(Uchwyt uchwyt)
        {
            DaneDomyslne = new TypyAdresuDaneDomyslne(uchwyt.Baza);
        }

        public TypyAdresuDaneDomyslne DaneDomyslne { get; }
    }

    public partial interface IPanstwa
    {
        /// <summary>The country of this name, or null.</summary>
        IObiektBiznesowy<Panstwo> Znajdz(string nazwa);
    }

    internal partial class PanstwaMenedzer : Menedzer<Panstwo, IObiektBiznesowy<Panstwo>>, IPanstwa
    {
        public PanstwaMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public IObiektBiznesowy<Panstwo> Znajdz(string nazwa)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(p => p.Nazwa == nazwa));
        }
    }

    public partial interface IWojewodztwa
    {
        /// <summary>The voivodeship of this name, or null.</summary>
        IObiektBiznesowy<Wojewodztwo> Znajdz(string nazwa);
    }

    internal partial class WojewodztwaMenedzer : Menedzer<Wojewodztwo, IObiektBiznesowy<Wojewodztwo>>, IWojewodztwa
    {
        public WojewodztwaMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public IObiektBiznesowy<Wojewodztwo> Znajdz(string nazwa)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(w => w.Nazwa == nazwa));
        }
    }

    public partial interface IGrupy
    {
        /// <summary>The client group of this name, or null.</summary>
        IObiektBiznesowy<Grupa> Znajdz(string nazwa);
        IObiektBiznesowy<Grupa> Utworz();
    }

    internal partial class GrupyMenedzer : Menedzer<Grupa, IObiektBiznesowy<Grupa>>, IGrupy
    {
        public GrupyMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public IObiektBiznesowy<Grupa> Znajdz(string nazwa)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(g => g.Nazwa == nazwa));
        }
    }

    public partial interface ICechy
    {
        /// <summary>The client feature of this name, or null.</summary>
        ICecha Znajdz(string nazwa);
        ICecha Utworz();
    }

    public partial interface ICecha : IObiektBiznesowy<Cecha> { }

    internal partial class CechyMenedzer : Menedzer<Cecha, ICecha>, ICechy
    {
        public CechyMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public ICecha Znajdz(string nazwa)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(c => c.Nazwa == nazwa));
        }
    }

    internal partial class CechaBO : ObiektBiznesowy<Cecha>, ICecha
    {
        public CechaBO(Uchwyt uchwyt, Cecha dane) : base(uchwyt, dane) { }
    }

    public partial interface IRodzajKontaktu : IObiektBiznesowy<RodzajKontaktu> { }

    public partial interface IRodzajeKontaktu
    {
        IRodzajeKontaktuDaneDomyslne DaneDomyslne { get; }
    }

    public partial interface IRodzajeKontaktuDaneDomyslne
    {
        RodzajKontaktu Telefon { get; }
        RodzajKontaktu Email { get; }
        RodzajKontaktu Fax { get; }
        RodzajKontaktu GaduGadu { get; }
        RodzajKontaktu Skype { get; }
        RodzajKontaktu StronaInternetowa { get; }
    }

    internal partial class RodzajeKontaktuMenedzer : IRodzajeKontaktu
    {
        public RodzajeKontaktuMenedzer(Uchwyt uchwyt)
        {
            DaneDomyslne = new RodzajeKontaktuDaneDomyslne(uchwyt.Baza);
        }

        public IRodzajeKontaktuDaneDomyslne DaneDomyslne { get; }
    }

    /// <summary>The contact kinds every nexo database holds: stored when first asked for.</summary>
    internal partial class RodzajeKontaktuDaneDomyslne : IRodzajeKontaktuDaneDomyslne
    {
        readonly Baza baza;

        public RodzajeKontaktuDaneDomyslne(Baza baza)
        {
            this.baza = baza;
        }

        RodzajKontaktu Rodzaj(string nazwa)
        {
            return baza.Domyslna(r => r.Nazwa == nazwa, () => new RodzajKontaktu { Nazwa = nazwa });
        }

        public RodzajKontaktu Telefon { get { return Rodzaj("Telefon"); } }
        public RodzajKontaktu Email { get { return Rodzaj("E-mail"); } }
        public RodzajKontaktu Fax { get { return Rodzaj("Fax"); } }
        public RodzajKontaktu GaduGadu { get { return Rodzaj("Gadu-Gadu"); } }
        public RodzajKontaktu Skype { get { return Rodzaj("Skype"); } }
        public RodzajKontaktu StronaInternetowa { get { return Rodzaj("Strona internetowa"); } }
    }
}
