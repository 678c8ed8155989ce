// Stand-in for InsERT nexo's SDK (Sfera): what the product import (OperacjeNexoAsortymenty) and its
// price-list and custom-field dialogs use beyond the core: kinds, units with barcodes and sizes, VAT
// rates, currencies, price positions, suppliers, producer and recipients, stock limits and the media
// documents (pictures) of an object, over the in-memory nexo database.
// A new product holds one price position for each stored price list, as nexo gives it; the positions,
// units, suppliers, pictures and stock limits are kept on the product and stored with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.ModelDanych
{
    public abstract partial class Encja
    {
        /// <summary>Media documents (pictures) of the object, see MediaDokumenty().</summary>
        internal readonly List<MediaDokument> Media = new List<MediaDokument>();
    }

    public partial class Asortyment
    {
        public string Opis { get; set; }
        public string PelnaCharakterystyka { get; set; }
        public string StronaWWW { get; set; }
        public string PKWiU { get; set; }
        public string KodCN { get; set; }
        public string Uwagi { get; set; }
        public byte PodlegaPodzielonejPlatnosci { get; set; }
        /// <summary>GTU groups as a bit mask: group n is 2^(n-1).</summary>
        public int? GrupaAsortymentuJpkVat { get; set; }
        public bool PodlegaObrotowiVATMarza { get; set; }
        public bool SprzedazMobilna { get; set; }
        public bool SklepInternetowy { get; set; }
        public bool SerwisAukcyjny { get; set; }
        public bool WyswietlajKomunikat { get; set; }
        public decimal CenaEwidencyjna { get; set; }
        public Waluta WalutaCenyEwidencyjnej { get; set; }
        public ICollection<PozycjaCennika> PozycjeCennika { get; } = new List<PozycjaCennika>();

        internal readonly List<JednostkaMiaryAsortymentu> DodatkoweJednostkiMiar = new List<JednostkaMiaryAsortymentu>();
        internal readonly List<DaneAsortymentuDostawcy> ListaDostawcow = new List<DaneAsortymentuDostawcy>();
        internal readonly List<DaneAsortymentuDostawcy> ListaOdbiorcow = new List<DaneAsortymentuDostawcy>();
        internal DaneAsortymentuDostawcy DaneProducenta;
        internal readonly Dictionary<Magazyn, decimal> StanyMinimalne = new Dictionary<Magazyn, decimal>();
        internal readonly Dictionary<Magazyn, decimal> StanyOptymalne = new Dictionary<Magazyn, decimal>();

        /// <summary>The basic unit and the extra units of the product.</summary>
        public IEnumerable<JednostkaMiaryAsortymentu> JednostkiMiar
        {
            get { return (PodstawowaJednostkaMiaryAsortymentu == null ? DodatkoweJednostkiMiar : new[] { PodstawowaJednostkaMiaryAsortymentu }.Concat(DodatkoweJednostkiMiar)).ToList(); }
        }

        public IEnumerable<DaneAsortymentuDostawcy> Dostawcy()
        {
            return ListaDostawcow.ToList();
        }

        public IEnumerable<DaneAsortymentuDostawcy> Odbiorcy()
        {
            return ListaOdbiorcow.ToList();
        }

        /// <summary>The producer's entry, or null.</summary>
        public DaneAsortymentuDostawcy Producent()
        {
            return DaneProducenta;
        }
    }

    public partial class RodzajAsortymentu
    {
        public string Symbol { get; set; }
    }

    /// <summary>The product's data at a contractor: a supplier, the producer or a recipient.</summary>
    public partial class DaneAsortymentuDostawcy
    {
        public Podmiot Podmiot { get; set; }
        public int SredniCzasDostawy { get; set; }
        public decimal CenaDeklarowana { get; set; }
        public Waluta WalutaCenyDeklarowanej { get; set; }
        public string Uwagi { get; set; }
    }

    public partial class JednostkaMiary
    {
        public string SymbolDlaUrzadzeniaFiskalnego { get; set; }
        /// <summary>0 mass, 1 volume, 2 area, 3 length, 4 time, 5 none.</summary>
        public int Typ { get; set; }
    }

    public partial class JednostkaMiaryAsortymentu
    {
        public Asortyment Asortyment { get; set; }
        public ICollection<KodKreskowy> KodyKreskowe { get; } = new List<KodKreskowy>();
        public decimal Objetosc { get; set; }
        public decimal Masa { get; set; }
        public decimal RozmiarWysokosc { get; set; }
        public decimal RozmiarSzerokosc { get; set; }
        public decimal RozmiarDlugosc { get; set; }
        public JednostkaMiary JednostkaMiaryRozmiaru { get; set; }
        /// <summary>For an extra unit: how many basic units one of it holds.</summary>
        internal decimal Przelicznik = decimal.One;
    }

    /// <summary>The price of a product in one price list.</summary>
    public partial class PozycjaCennika : Encja
    {
        public Cennik Cennik { get; set; }
        public Asortyment Asortyment { get; set; }
        public Waluta WalutaCenyBazowej { get; set; }
        public decimal CenaKalkulacyjna { get; set; }
        public decimal SzacowanyKoszt { get; set; }
        public decimal ParametrKalkulacyjny { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public decimal RabatDomyslny { get; set; }
    }

    /// <summary>A file (e.g. a picture) attached to an object.</summary>
    public partial class MediaDokument : Encja
    {
        public string Nazwa { get; set; }
        public string Opis { get; set; }
        public int Szerokosc { get; set; }
        public int Wysokosc { get; set; }
        public string Typ { get; set; }
        public long Rozmiar { get; set; }
        public DokumentZawartosc DokumentZawartosc { get; set; }
    }

    public partial class DokumentZawartosc
    {
        public byte[] Dane { get; set; }
    }
}

namespace InsERT.Mox.BibliotekaDokumentow.ObiektyBiznesowe
{
    public partial interface IMediaDokument : IObiektBiznesowy<MediaDokument> { }

    internal partial class MediaDokumentBO : ObiektBiznesowy<MediaDokument>, IMediaDokument
    {
        public MediaDokumentBO(Uchwyt uchwyt, MediaDokument dane) : base(uchwyt, dane) { }
    }

    /// <summary>The media documents of one object; they are stored with the object.</summary>
    public partial class MediaDokumentyObiektu : IEnumerable<MediaDokument>
    {
        readonly Uchwyt uchwyt;
        readonly List<MediaDokument> media;

        internal MediaDokumentyObiektu(Uchwyt uchwyt, List<MediaDokument> media)
        {
            this.uchwyt = uchwyt;
            this.media = media;
        }

        /// <summary>A new media document of the object.</summary>
        public IMediaDokument UtworzMediaDokument()
        {
            var dokument = new MediaDokument();
            media.Add(dokument);
            return uchwyt.Otworz<IMediaDokument>(dokument);
        }

        public bool Remove(MediaDokument dokument)
        {
            return media.Remove(dokument);
        }

        public IEnumerator<MediaDokument> GetEnumerator()
        {
            return media.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static partial class MediaDokumentyRozszerzenia
    {
        public static MediaDokumentyObiektu MediaDokumenty<T>(this IObiektBiznesowy<T> obiekt) where T : Encja
        {
            return new MediaDokumentyObiektu(((ObiektBiznesowy<T>)obiekt).Uchwyt, obiekt.Dane.Media);
        }
    }
}

namespace InsERT.Moria.Asortymenty
{
    public partial interface IAsortymenty
    {
        IAsortyment Znajdz(string symbol);
    }

    public partial interface IAsortyment
    {
        DostawcyAsortymentu Dostawcy { get; }
        ProducentAsortymentu Producent { get; }
        OdbiorcyAsortymentu Odbiorcy { get; }
        void UstawStanMinimalny(Magazyn magazyn, decimal ilosc);
        void UstawStanOptymalny(Magazyn magazyn, decimal ilosc);
    }

    public partial class JednostkiMiaryAsortymentu
    {
        /// <summary>Makes the unit the product's basic unit in place of the one it had.</summary>
        public JednostkaMiaryAsortymentu UstawPodstawowaJednostkeMiary(JednostkaMiary jednostka)
        {
            var poprzednia = asortyment.PodstawowaJednostkaMiaryAsortymentu;
            var jma = new JednostkaMiaryAsortymentu { JednostkaMiary = jednostka, Asortyment = asortyment };
            asortyment.PodstawowaJednostkaMiaryAsortymentu = jma;
            if (asortyment.JednostkaSprzedazy == null || asortyment.JednostkaSprzedazy == poprzednia)
                asortyment.JednostkaSprzedazy = jma;
            return jma;
        }

        /// <summary>Adds an extra unit: ilosc of it equals przelicznik of the basic unit.</summary>
        public JednostkaMiaryAsortymentu DodajJednostkeMiary(JednostkaMiary jednostka, JednostkaMiaryAsortymentu podstawowa, decimal ilosc, decimal przelicznik)
        {
            if (podstawowa != asortyment.PodstawowaJednostkaMiaryAsortymentu)
                throw new ArgumentException("Jednostka bazowa nie jest podstawową jednostką asortymentu.");
            var jma = new JednostkaMiaryAsortymentu { JednostkaMiary = jednostka, Asortyment = asortyment, Przelicznik = przelicznik / ilosc };
            asortyment.DodatkoweJednostkiMiar.Add(jma);
            return jma;
        }
    }

    /// <summary>The product's suppliers; the first one added is the primary one.</summary>
    public partial class DostawcyAsortymentu
    {
        readonly Asortyment asortyment;

        internal DostawcyAsortymentu(Asortyment asortyment)
        {
            this.asortyment = asortyment;
        }

        public DaneAsortymentuDostawcy Podstawowy
        {
            get { return asortyment.DaneAsortymentuDostawcyPodstawowego; }
        }

        public DaneAsortymentuDostawcy Dodaj(Podmiot podmiot)
        {
            var dane = new DaneAsortymentuDostawcy { Podmiot = podmiot };
            asortyment.ListaDostawcow.Add(dane);
            if (asortyment.DaneAsortymentuDostawcyPodstawowego == null)
                asortyment.DaneAsortymentuDostawcyPodstawowego = dane;
            return dane;
        }

        public void Usun(Podmiot podmiot)
        {
            asortyment.ListaDostawcow.RemoveAll(d => d.Podmiot == podmiot);
            if (!asortyment.ListaDostawcow.Contains(asortyment.DaneAsortymentuDostawcyPodstawowego))
                asortyment.DaneAsortymentuDostawcyPodstawowego = asortyment.ListaDostawcow.FirstOrDefault();
        }
    }

    public partial class ProducentAsortymentu
    {
        readonly Asortyment asortyment;

        internal ProducentAsortymentu(Asortyment asortyment)
        {
            this.asortyment = asortyment;
        }

        public DaneAsortymentuDostawcy Ustaw(Podmiot podmiot)
        {
            return asortyment.DaneProducenta = new DaneAsortymentuDostawcy { Podmiot = podmiot };
        }

        public void Usun()
        {
            asortyment.DaneProducenta = null;
        }
    }

    public partial class OdbiorcyAsortymentu
    {
        readonly Asortyment asortyment;

        internal OdbiorcyAsortymentu(Asortyment asortyment)
        {
            this.asortyment = asortyment;
        }

        public DaneAsortymentuDostawcy Dodaj(Podmiot podmiot)
        {
            var dane = new DaneAsortymentuDostawcy { Podmiot = podmiot };
            asortyment.ListaOdbiorcow.Add(dane);
            return dane;
        }

        public void Usun(Podmiot podmiot)
        {
            asortyment.ListaOdbiorcow.RemoveAll(d => d.Podmiot == podmiot);
        }
    }

    public partial interface ISzablonyAsortymentu { }

    public partial interface IRodzajeAsortymentu
    {
        RodzajeAsortymentuDaneDomyslne DaneDomyslne { get; }
    }

    public partial class RodzajeAsortymentuDaneDomyslne
    {
        readonly Baza baza;

        internal RodzajeAsortymentuDaneDomyslne(Baza baza)
        {
            this.baza = baza;
        }

        public RodzajAsortymentu Towar { get { return Rodzaj("Towar", false); } }
        public RodzajAsortymentu Usluga { get { return Rodzaj("Usługa", true); } }
        public RodzajAsortymentu Komplet { get { return Rodzaj("Komplet", false); } }
        public RodzajAsortymentu Opakowanie { get { return Rodzaj("Opakowanie", false); } }

        RodzajAsortymentu Rodzaj(string symbol, bool usluga)
        {
            return baza.Domyslna(r => r.Symbol == symbol, () => new RodzajAsortymentu { Symbol = symbol, Usluga = usluga });
        }
    }

    public partial interface IJednostkiMiar
    {
        JednostkiMiarDane Dane { get; }
    }

    public partial class JednostkiMiarDane : DaneEncji<JednostkaMiary>
    {
        internal JednostkiMiarDane(Baza baza) : base(baza) { }

        /// <summary>The unit with this symbol, or null.</summary>
        public JednostkaMiary WyszukajPoSymbolu(string symbol)
        {
            return Wszystkie().FirstOrDefault(j => j.Symbol == symbol);
        }
    }

    internal partial class AsortymentyMenedzer
    {
        public IAsortyment Znajdz(string symbol)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(a => a.Symbol == symbol));
        }

        /// <summary>A new product with one price position in each stored price list.</summary>
        public new IAsortyment Utworz()
        {
            IAsortyment asortyment = base.Utworz();
            foreach (Cennik cennik in Uchwyt.Baza.Encje.OfType<Cennik>().ToList())
                asortyment.Dane.PozycjeCennika.Add(new PozycjaCennika { Cennik = cennik, Asortyment = asortyment.Dane });
            return asortyment;
        }
    }

    internal partial class AsortymentBO
    {
        public DostawcyAsortymentu Dostawcy { get { return new DostawcyAsortymentu(Dane); } }
        public ProducentAsortymentu Producent { get { return new ProducentAsortymentu(Dane); } }
        public OdbiorcyAsortymentu Odbiorcy { get { return new OdbiorcyAsortymentu(Dane); } }

        public void UstawStanMinimalny(Magazyn magazyn, decimal ilosc)
        {
            Dane.StanyMinimalne[magazyn] = ilosc;
        }

        public void UstawStanOptymalny(Magazyn magazyn, decimal ilosc)
        {
            Dane.StanyOptymalne[magazyn] = ilosc;
        }
    }

    internal partial class SzablonyAsortymentuMenedzer : ISzablonyAsortymentu
    {
        public SzablonyAsortymentuMenedzer(Uchwyt uchwyt) { }
    }

    internal partial class RodzajeAsortymentuMenedzer : IRodzajeAsortymentu
    {
        readonly Uchwyt uchwyt;

        public RodzajeAsortymentuMenedzer(Uchwyt uchwyt)
        {
            this.uchwyt = uchwyt;
        }

        public RodzajeAsortymentuDaneDomyslne DaneDomyslne
        {
            get { return new RodzajeAsortymentuDaneDomyslne(uchwyt.Baza); }
        }
    }

    internal partial class JednostkiMiarMenedzer
    {
        public new JednostkiMiarDane Dane
        {
            get { return new JednostkiMiarDane(Uchwyt.Baza); }
        }
    }
}

namespace InsERT.Moria.Slowniki
{
    public partial class StawkiVatDaneDomyslne
    {
        public StawkaVat Stawka8 { get { return Stawka("8", "Stawka VAT 8%", 0.08m); } }
        public StawkaVat Stawka5 { get { return Stawka("5", "Stawka VAT 5%", 0.05m); } }
        public StawkaVat Stawka0 { get { return Stawka("0", "Stawka VAT 0%", 0m); } }
        public StawkaVat StawkaZW { get { return Stawka("zw", "Zwolniona", 0m); } }

        StawkaVat Stawka(string symbol, string nazwa, decimal stawka)
        {
            return baza.Domyslna(s => s.Symbol == symbol, () => new StawkaVat { Symbol = symbol, Nazwa = nazwa, Stawka = stawka });
        }
    }
}

namespace InsERT.Moria.Waluty
{
    public partial interface IWaluty
    {
        IWalutyDaneDomyslne DaneDomyslne { get; }
    }

    public partial interface IWalutyDaneDomyslne
    {
        Waluta PLN { get; }
    }

    internal partial class WalutyMenedzer
    {
        public IWalutyDaneDomyslne DaneDomyslne
        {
            get { return new WalutyDaneDomyslne(Uchwyt.Baza); }
        }
    }

    internal partial class WalutyDaneDomyslne : IWalutyDaneDomyslne
    {
        readonly Baza baza;

        public WalutyDaneDomyslne(Baza baza)
        {
            this.baza = baza;
        }

        public Waluta PLN
        {
            get { return baza.Domyslna(w => w.Symbol == "PLN", () => new Waluta { Symbol = "PLN", Nazwa = "złoty polski" }); }
        }
    }
}

namespace InsERT.Moria.CennikiICeny
{
    public partial interface IPozycjeCennika
    {
        IPozycjaCennika Znajdz(PozycjaCennika pozycja);
    }

    public partial interface IPozycjaCennika : IObiektBiznesowy<PozycjaCennika> { }

    internal partial class PozycjeCennikaMenedzer : Menedzer<PozycjaCennika, IPozycjaCennika>, IPozycjeCennika
    {
        public PozycjeCennikaMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class PozycjaCennikaBO : ObiektBiznesowy<PozycjaCennika>, IPozycjaCennika
    {
        public PozycjaCennikaBO(Uchwyt uchwyt, PozycjaCennika dane) : base(uchwyt, dane) { }
    }
}

namespace InsERT.Moria.PolaWlasne2
{
    public partial interface IZaawansowanePolaWlasne
    {
        IEnumerable<IZaawansowanePoleWlasne> PobierzZaawansowanePolaWlasne<T>();
    }

    internal partial class ZaawansowanePolaWlasneMenedzer
    {
        public IEnumerable<IZaawansowanePoleWlasne> PobierzZaawansowanePolaWlasne<T>()
        {
            return PobierzZaawansowanePolaWlasne(typeof(T));
        }
    }
}
