// Stand-in for InsERT nexo's SDK (Sfera): documents (InsERT.Moria.Dokumenty.Logistyka), their statuses,
// categories, delivery methods and flags, over the in-memory nexo database.
// Plain stand-in: a document's lines are edited on the stored entity; WypelnijNaPodstawie* copies the
// given lines (with the client and warehouse) into the new document; Przelicz sums the gross value;
// a split (rozbicie) of a line ends in the line's deliveries (Dostawy) and quantity. An issue-side
// split offers the delivery codes that stored receipts (PZ, PW) brought in for the product.
// Only BezKonsolidacji exists, so lines are copied one to one.
// Utworz() on IZamowieniaDoDostawcow, IKorektyPrzyjecZewnetrznych, IKategorieDokumentow, ISposobyDostaw
// and IFlagiWlasne is how a test or an example puts in what nexo's own screens enter.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Dokumenty.Logistyka
{
    public enum ParametryGrupowaniaDS { BezKonsolidacji }
    public enum ParametryGrupowaniaDZ { BezKonsolidacji }
    public enum ParametryGrupowaniaPrzyjec { BezKonsolidacji }

    #region Menedżery

    public partial interface IDokumenty
    {
        DaneEncji<Dokument> Dane { get; }
    }

    public partial interface IDokumentySprzedazy
    {
        DaneEncji<DokumentDS> Dane { get; }
        IDokumentSprzedazy Znajdz(DokumentDS dokument);
        IDokumentSprzedazy UtworzFaktureSprzedazy();
        IDokumentSprzedazy UtworzParagon();
        IDokumentSprzedazy UtworzParagonImienny();
    }

    public partial interface IWydaniaZewnetrzne
    {
        DaneEncji<DokumentWZ> Dane { get; }
        IWydanieZewnetrzne Znajdz(DokumentWZ dokument);
        IWydanieZewnetrzne UtworzWydanieZewnetrzne();
        IWydanieZewnetrzne UtworzWydanieZewnetrzneVAT();
    }

    public partial interface IPrzyjeciaZewnetrzne
    {
        DaneEncji<DokumentPZ> Dane { get; }
        IPrzyjecieZewnetrzne Znajdz(DokumentPZ dokument);
        IPrzyjecieZewnetrzne UtworzPrzyjecieZewnetrzne();
        IPrzyjecieZewnetrzne UtworzPrzyjecieZewnetrzneVAT();
    }

    public partial interface IDokumentyZakupu
    {
        DaneEncji<DokumentDZ> Dane { get; }
        IDokumentZakupu Znajdz(DokumentDZ dokument);
        IDokumentZakupu UtworzFaktureZakupu();
        IDokumentZakupu UtworzFaktureZakupuRR();
    }

    public partial interface IZamowieniaOdKlientow
    {
        DaneEncji<DokumentZK> Dane { get; }
        IZamowienieOdKlienta Znajdz(DokumentZK dokument);
        IZamowienieOdKlienta Utworz();
    }

    public partial interface IZamowieniaDoDostawcow
    {
        DaneEncji<DokumentZD> Dane { get; }
        IZamowienieDoDostawcy Znajdz(DokumentZD dokument);
        IZamowienieDoDostawcy Utworz();
    }

    public partial interface IRozchodyWewnetrzne
    {
        DaneEncji<DokumentRW> Dane { get; }
        IRozchodWewnetrzny Znajdz(DokumentRW dokument);
        IRozchodWewnetrzny Utworz();
    }

    public partial interface IPrzychodyWewnetrzne
    {
        DaneEncji<DokumentPW> Dane { get; }
        IPrzychodWewnetrzny Znajdz(DokumentPW dokument);
        IPrzychodWewnetrzny Utworz();
    }

    public partial interface IKorektyWydanZewnetrznych
    {
        DaneEncji<DokumentKWZ> Dane { get; }
        IObiektBiznesowy<DokumentKWZ> Znajdz(DokumentKWZ dokument);
    }

    public partial interface IKorektyRozchodowWewnetrznych
    {
        DaneEncji<DokumentKRW> Dane { get; }
        IObiektBiznesowy<DokumentKRW> Znajdz(DokumentKRW dokument);
    }

    public partial interface IKorektyPrzychodowWewnetrznych
    {
        DaneEncji<DokumentKPW> Dane { get; }
        IObiektBiznesowy<DokumentKPW> Znajdz(DokumentKPW dokument);
    }

    public partial interface IKorektyPrzyjecZewnetrznych
    {
        DaneEncji<DokumentKPZ> Dane { get; }
        IObiektBiznesowy<DokumentKPZ> Znajdz(DokumentKPZ dokument);
        IObiektBiznesowy<DokumentKPZ> Utworz();
    }

    public partial interface IWydaniaMiedzymagazynowe
    {
        DaneEncji<DokumentMMW> Dane { get; }
        IObiektBiznesowy<DokumentMMW> Znajdz(DokumentMMW dokument);
    }

    public partial interface IPrzyjeciaMiedzymagazynowe
    {
        DaneEncji<DokumentMMP> Dane { get; }
        IObiektBiznesowy<DokumentMMP> Znajdz(DokumentMMP dokument);
    }

    public partial interface IKategorieDokumentow
    {
        DaneEncji<KategoriaDokumentu> Dane { get; }
        IObiektBiznesowy<KategoriaDokumentu> Utworz();
    }

    public partial interface ISposobyDostaw
    {
        DaneEncji<SposobDostawy> Dane { get; }
        IObiektBiznesowy<SposobDostawy> Utworz();
    }

    public partial interface IStatusyDokumentow
    {
        IStatusyDokumentowDaneDomyslne DaneDomyslne { get; }
    }

    public partial interface IStatusyDokumentowDaneDomyslne
    {
        StatusDokumentu Rozchod_RezerwowaneDostawy { get; }
        StatusDokumentu Rozchod_WydanyTowar { get; }
        StatusDokumentu Przychod_PrzyjetyTowar { get; }
        StatusDokumentu Sprzedaz_WydanoWykonano { get; }
        StatusDokumentu Zakup_PrzyjetoOdebrano { get; }
    }

    /// <summary>Document configurations; asked for after sign-in.</summary>
    public partial interface IKonfiguracje
    {
    }

    #endregion

    #region Obiekty biznesowe dokumentów

    public partial interface IDokumentSprzedazy : IObiektBiznesowy<DokumentDS>
    {
        bool WymagaPrzeliczenia { get; }
        void Przelicz();
        void WypelnijNaPodstawieWZ(IEnumerable<PozycjaDokumentu> pozycje, DokumentWZ dokument, ParametryGrupowaniaDS parametry);
        void WypelnijNaPodstawieZK(IEnumerable<PozycjaDokumentu> pozycje, DokumentZK dokument, ParametryGrupowaniaDS parametry);
    }

    public partial interface IWydanieZewnetrzne : IObiektBiznesowy<DokumentWZ>
    {
        bool WymagaPrzeliczenia { get; }
        void Przelicz();
        void WypelnijNaPodstawieZK(IEnumerable<PozycjaDokumentu> pozycje, DokumentZK dokument);
    }

    public partial interface IPrzyjecieZewnetrzne : IObiektBiznesowy<DokumentPZ>
    {
        bool WymagaPrzeliczenia { get; }
        void Przelicz();
        void WypelnijNaPodstawieZD(IEnumerable<PozycjaDokumentu> pozycje, DokumentZD dokument, ParametryGrupowaniaPrzyjec parametry);
    }

    public partial interface IDokumentZakupu : IObiektBiznesowy<DokumentDZ>
    {
        bool WymagaPrzeliczenia { get; }
        void Przelicz();
        void WypelnijNaPodstawiePZ(IEnumerable<PozycjaDokumentu> pozycje, DokumentPZ dokument, ParametryGrupowaniaDZ parametry);
        void WypelnijNaPodstawieZD(List<DokumentZD> zamowienia, DokumentZD dokument, ParametryGrupowaniaDZ parametry);
    }

    public partial interface IZamowienieOdKlienta : IObiektBiznesowy<DokumentZK>
    {
        bool WymagaPrzeliczenia { get; }
        void Przelicz();
        PozycjeDokumentu Pozycje { get; }
    }

    public partial interface IZamowienieDoDostawcy : IObiektBiznesowy<DokumentZD>
    {
        bool WymagaPrzeliczenia { get; }
        void Przelicz();
        PozycjeDokumentu Pozycje { get; }
    }

    public partial interface IRozchodWewnetrzny : IObiektBiznesowy<DokumentRW>
    {
        void WypelnijNaPodstawieZK(IEnumerable<PozycjaDokumentu> pozycje, DokumentZK dokument, ParametryGrupowaniaDS parametry);
        void WypelnijNaPodstawieZD(IEnumerable<PozycjaDokumentu> pozycje, DokumentZD dokument, ParametryGrupowaniaDS parametry);
    }

    public partial interface IPrzychodWewnetrzny : IObiektBiznesowy<DokumentPW>
    {
        bool WymagaPrzeliczenia { get; }
        void Przelicz();
        void WypelnijNaPodstawieZD(IEnumerable<PozycjaDokumentu> pozycje, DokumentZD dokument, ParametryGrupowaniaPrzyjec parametry);
    }

    /// <summary>Adds lines to a document opened for editing.</summary>
    public partial class PozycjeDokumentu
    {
        readonly IDokumentBO dokument;

        internal PozycjeDokumentu(IDokumentBO dokument)
        {
            this.dokument = dokument;
        }

        public PozycjaDokumentu Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka)
        {
            if (asortyment == null)
                throw new ArgumentNullException(nameof(asortyment));
            var pozycja = new PozycjaDokumentu { Asortyment = asortyment, Ilosc = ilosc, JednostkaMiary = jednostka, LP = dokument.Encja.Pozycje.Count + 1 };
            pozycja.Id = dokument.Baza.NoweId();
            dokument.Encja.Pozycje.Add(pozycja);
            dokument.WymagaPrzeliczenia = true;
            return pozycja;
        }
    }

    internal partial interface IDokumentBO
    {
        Dokument Encja { get; }
        Baza Baza { get; }
        bool WymagaPrzeliczenia { get; set; }
    }

    internal partial class DokumentBO<T> : ObiektBiznesowy<T>, IDokumentBO, IDokumentZRozbiciem where T : Dokument
    {
        public DokumentBO(Uchwyt uchwyt, T dane) : base(uchwyt, dane)
        {
            Pozycje = new PozycjeDokumentu(this);
        }

        public PozycjeDokumentu Pozycje { get; }
        public bool WymagaPrzeliczenia { get; set; }
        Dokument IDokumentBO.Encja { get { return Dane; } }
        Baza IDokumentBO.Baza { get { return Uchwyt.Baza; } }

        public void Przelicz()
        {
            Dane.WartoscBrutto = Dane.Pozycje.Sum(p => p.Ilosc * p.Cena.BruttoPoRabacie);
            WymagaPrzeliczenia = false;
        }

        public override bool Zapisz()
        {
            if (WymagaPrzeliczenia)
                Przelicz();
            return base.Zapisz();
        }

        /// <summary>Copies the lines into this document, with the source's client and warehouse.</summary>
        internal void Wypelnij(IEnumerable<PozycjaDokumentu> pozycje, Dokument zrodlo)
        {
            Dane.Podmiot = zrodlo.Podmiot;
            Dane.Magazyn = zrodlo.Magazyn;
            foreach (var p in pozycje.ToList())
                Pozycje.Dodaj(p.Asortyment, p.Ilosc, p.JednostkaMiary).Cena.BruttoPoRabacie = p.Cena.BruttoPoRabacie;
        }

        public IRozbiciePozycji RozpocznijRozbicie(PozycjaDokumentu pozycja)
        {
            if (pozycja == null || !Dane.Pozycje.Contains(pozycja))
                throw new ArgumentException("Pozycja nie należy do dokumentu.", nameof(pozycja));
            if (Dane.RozbiciePrzyjeciowe)
                return new RozbiciePozycjiPrzyjeciowe(this, pozycja);
            return new RozbiciePozycjiRozchodowe(this, pozycja);
        }
    }

    internal partial class DokumentSprzedazyBO : DokumentBO<DokumentDS>, IDokumentSprzedazy
    {
        public DokumentSprzedazyBO(Uchwyt uchwyt, DokumentDS dane) : base(uchwyt, dane) { }

        public void WypelnijNaPodstawieWZ(IEnumerable<PozycjaDokumentu> pozycje, DokumentWZ dokument, ParametryGrupowaniaDS parametry)
        {
            Wypelnij(pozycje, dokument);
        }

        public void WypelnijNaPodstawieZK(IEnumerable<PozycjaDokumentu> pozycje, DokumentZK dokument, ParametryGrupowaniaDS parametry)
        {
            Wypelnij(pozycje, dokument);
        }
    }

    internal partial class WydanieZewnetrzneBO : DokumentBO<DokumentWZ>, IWydanieZewnetrzne
    {
        public WydanieZewnetrzneBO(Uchwyt uchwyt, DokumentWZ dane) : base(uchwyt, dane) { }

        public void WypelnijNaPodstawieZK(IEnumerable<PozycjaDokumentu> pozycje, DokumentZK dokument)
        {
            Wypelnij(pozycje, dokument);
        }
    }

    internal partial class PrzyjecieZewnetrzneBO : DokumentBO<DokumentPZ>, IPrzyjecieZewnetrzne
    {
        public PrzyjecieZewnetrzneBO(Uchwyt uchwyt, DokumentPZ dane) : base(uchwyt, dane) { }

        public void WypelnijNaPodstawieZD(IEnumerable<PozycjaDokumentu> pozycje, DokumentZD dokument, ParametryGrupowaniaPrzyjec parametry)
        {
            Wypelnij(pozycje, dokument);
        }
    }

    internal partial class DokumentZakupuBO : DokumentBO<DokumentDZ>, IDokumentZakupu
    {
        public DokumentZakupuBO(Uchwyt uchwyt, DokumentDZ dane) : base(uchwyt, dane) { }

        public void WypelnijNaPodstawiePZ(IEnumerable<PozycjaDokumentu> pozycje, DokumentPZ dokument, ParametryGrupowaniaDZ parametry)
        {
            Wypelnij(pozycje, dokument);
        }

        public void WypelnijNaPodstawieZD(List<DokumentZD> zamowienia, DokumentZD dokument, ParametryGrupowaniaDZ parametry)
        {
            Wypelnij(zamowienia.SelectMany(z => z.Pozycje), dokument);
        }
    }

    internal partial class ZamowienieOdKlientaBO : DokumentBO<DokumentZK>, IZamowienieOdKlienta
    {
        public ZamowienieOdKlientaBO(Uchwyt uchwyt, DokumentZK dane) : base(uchwyt, dane) { }
    }

    internal partial class ZamowienieDoDostawcyBO : DokumentBO<DokumentZD>, IZamowienieDoDostawcy
    {
        public ZamowienieDoDostawcyBO(Uchwyt uchwyt, DokumentZD dane) : base(uchwyt, dane) { }
    }

    internal partial class RozchodWewnetrznyBO : DokumentBO<DokumentRW>, IRozchodWewnetrzny
    {
        public RozchodWewnetrznyBO(Uchwyt uchwyt, DokumentRW dane) : base(uchwyt, dane) { }

        public void WypelnijNaPodstawieZK(IEnumerable<PozycjaDokumentu> pozycje, DokumentZK dokument, ParametryGrupowaniaDS parametry)
        {
            Wypelnij(pozycje, dokument);
        }

        public void WypelnijNaPodstawieZD(IEnumerable<PozycjaDokumentu> pozycje, DokumentZD dokument, ParametryGrupowaniaDS parametry)
        {
            Wypelnij(pozycje, dokument);
        }
    }

    internal partial class PrzychodWewnetrznyBO : DokumentBO<DokumentPW>, IPrzychodWewnetrzny
    {
        public PrzychodWewnetrznyBO(Uchwyt uchwyt, DokumentPW dane) : base(uchwyt, dane) { }

        public void WypelnijNaPodstawieZD(IEnumerable<PozycjaDokumentu> pozycje, DokumentZD dokument, ParametryGrupowaniaPrzyjec parametry)
        {
            Wypelnij(pozycje, dokument);
        }
    }

    #endregion

    #region Rozbicie pozycji na dostawy

    public partial interface IDokumentZRozbiciem
    {
        IRozbiciePozycji RozpocznijRozbicie(PozycjaDokumentu pozycja);
    }

    public partial interface IRozbiciePozycji
    {
        /// <summary>Writes the rows with a quantity into the line's deliveries; the line's quantity becomes their sum.</summary>
        void ZakonczRozbicie();
    }

    public partial interface IRozbiciePozycjiRozchodowe : IRozbiciePozycji
    {
        IEnumerable<IPozycjaRozbiciaRozchodowa> Pozycje { get; }
    }

    public partial interface IRozbiciePozycjiPrzyjeciowe : IRozbiciePozycji
    {
        ICollection<IPozycjaRozbiciaPrzyjeciowa> Pozycje { get; }
        IPozycjaRozbiciaPrzyjeciowa DodajPozycje(string kodDostawy);
        void UsunPozycje(IPozycjaRozbiciaPrzyjeciowa pozycja);
    }

    public partial interface IPozycjaRozbiciaRozchodowa
    {
        string KodDostawy { get; }
        decimal Ilosc { get; set; }
    }

    public partial interface IPozycjaRozbiciaPrzyjeciowa
    {
        decimal Ilosc { get; set; }
        SpecyfikacjaRozbicia SpecyfikacjaZrodlowa { get; }
    }

    public partial class SpecyfikacjaRozbicia
    {
        public decimal Ilosc { get; set; }
    }

    internal partial class PozycjaRozbicia : IPozycjaRozbiciaRozchodowa, IPozycjaRozbiciaPrzyjeciowa
    {
        public string KodDostawy { get; set; }
        public decimal Ilosc { get; set; }
        public SpecyfikacjaRozbicia SpecyfikacjaZrodlowa { get; } = new SpecyfikacjaRozbicia();
    }

    internal abstract partial class RozbiciePozycji : IRozbiciePozycji
    {
        readonly IDokumentBO dokument;
        protected readonly PozycjaDokumentu Pozycja;
        bool zakonczone;

        protected RozbiciePozycji(IDokumentBO dokument, PozycjaDokumentu pozycja)
        {
            this.dokument = dokument;
            Pozycja = pozycja;
        }

        protected abstract IEnumerable<PozycjaRozbicia> Wiersze { get; }

        public void ZakonczRozbicie()
        {
            if (zakonczone)
                throw new InvalidOperationException("Rozbicie zostało już zakończone.");
            zakonczone = true;
            Pozycja.Dostawy.Clear();
            foreach (var w in Wiersze.Where(w => w.Ilosc > 0))
                Pozycja.Dostawy.Add(new DostawaPozycji { KodDostawy = w.KodDostawy, Ilosc = w.Ilosc, TerminWaznosci = w.TerminWaznosci, OpisDostawy = w.OpisDostawy });
            Pozycja.Ilosc = Pozycja.Dostawy.Sum(d => d.Ilosc);
            dokument.WymagaPrzeliczenia = true;
        }
    }

    /// <summary>Issue side: one row per delivery code that stored receipts brought in for the product.</summary>
    internal partial class RozbiciePozycjiRozchodowe : RozbiciePozycji, IRozbiciePozycjiRozchodowe
    {
        readonly List<PozycjaRozbicia> wiersze;

        public RozbiciePozycjiRozchodowe(IDokumentBO dokument, PozycjaDokumentu pozycja) : base(dokument, pozycja)
        {
            wiersze = dokument.Baza.Encje.OfType<Dokument>().Where(d => d.ZnakMagazynowy > 0)
                .SelectMany(d => d.Pozycje).Where(p => p.Asortyment == pozycja.Asortyment)
                .SelectMany(p => p.Dostawy).Select(d => d.KodDostawy).Distinct()
                .Select(k => new PozycjaRozbicia { KodDostawy = k, Ilosc = pozycja.Dostawy.Where(d => d.KodDostawy == k).Sum(d => d.Ilosc) })
                .ToList();
        }

        public IEnumerable<IPozycjaRozbiciaRozchodowa> Pozycje { get { return wiersze; } }
        protected override IEnumerable<PozycjaRozbicia> Wiersze { get { return wiersze; } }
    }

    /// <summary>Receipt side: the line's deliveries, or one row with the whole quantity.</summary>
    internal partial class RozbiciePozycjiPrzyjeciowe : RozbiciePozycji, IRozbiciePozycjiPrzyjeciowe
    {
        public RozbiciePozycjiPrzyjeciowe(IDokumentBO dokument, PozycjaDokumentu pozycja) : base(dokument, pozycja)
        {
            var dostawy = pozycja.Dostawy.Count > 0 ? pozycja.Dostawy.ToList() : new List<DostawaPozycji> { new DostawaPozycji { Ilosc = pozycja.Ilosc } };
            foreach (var d in dostawy)
            {
                var wiersz = new PozycjaRozbicia { KodDostawy = d.KodDostawy, Ilosc = d.Ilosc, TerminWaznosci = d.TerminWaznosci, OpisDostawy = d.OpisDostawy, RozbiciePozycji = this };
                wiersz.SpecyfikacjaZrodlowa.Ilosc = d.Ilosc;
                Pozycje.Add(wiersz);
            }
        }

        public ICollection<IPozycjaRozbiciaPrzyjeciowa> Pozycje { get; } = new List<IPozycjaRozbiciaPrzyjeciowa>();
        protected override IEnumerable<PozycjaRozbicia> Wiersze { get { return Pozycje.Cast<PozycjaRozbicia>(); } }

        /// <summary>A new row for the delivery code; Pozycje.Add2 attaches it.</summary>
        public IPozycjaRozbiciaPrzyjeciowa DodajPozycje(string kodDostawy)
        {
            return new PozycjaRozbicia { KodDostawy = kodDostawy, RozbiciePozycji = this };
        }

        public void UsunPozycje(IPozycjaRozbiciaPrzyjeciowa pozycja)
        {
            Pozycje.Remove(pozycja);
        }
    }

    #endregion

    #region Implementacje menedżerów

    internal partial class DokumentyMenedzer : IDokumenty
    {
        public DokumentyMenedzer(Uchwyt uchwyt)
        {
            Dane = new DaneEncji<Dokument>(uchwyt.Baza);
        }

        public DaneEncji<Dokument> Dane { get; }
    }

    internal partial class DokumentySprzedazyMenedzer : Menedzer<DokumentDS, IDokumentSprzedazy>, IDokumentySprzedazy
    {
        public DokumentySprzedazyMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
        public IDokumentSprzedazy UtworzFaktureSprzedazy() { return Utworz(d => d.Symbol = "FS"); }
        public IDokumentSprzedazy UtworzParagon() { return Utworz(d => d.Symbol = "PA"); }
        public IDokumentSprzedazy UtworzParagonImienny() { return Utworz(d => d.Symbol = "PAi"); }
    }

    internal partial class WydaniaZewnetrzneMenedzer : Menedzer<DokumentWZ, IWydanieZewnetrzne>, IWydaniaZewnetrzne
    {
        public WydaniaZewnetrzneMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
        public IWydanieZewnetrzne UtworzWydanieZewnetrzne() { return Utworz(d => d.Symbol = "WZ"); }
        public IWydanieZewnetrzne UtworzWydanieZewnetrzneVAT() { return Utworz(d => d.Symbol = "WZv"); }
    }

    internal partial class PrzyjeciaZewnetrzneMenedzer : Menedzer<DokumentPZ, IPrzyjecieZewnetrzne>, IPrzyjeciaZewnetrzne
    {
        public PrzyjeciaZewnetrzneMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
        public IPrzyjecieZewnetrzne UtworzPrzyjecieZewnetrzne() { return Utworz(d => d.Symbol = "PZ"); }
        public IPrzyjecieZewnetrzne UtworzPrzyjecieZewnetrzneVAT() { return Utworz(d => d.Symbol = "PZv"); }
    }

    internal partial class DokumentyZakupuMenedzer : Menedzer<DokumentDZ, IDokumentZakupu>, IDokumentyZakupu
    {
        public DokumentyZakupuMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
        public IDokumentZakupu UtworzFaktureZakupu() { return Utworz(d => d.Symbol = "FZ"); }
        public IDokumentZakupu UtworzFaktureZakupuRR() { return Utworz(d => d.Symbol = "RR"); }
    }

    internal partial class ZamowieniaOdKlientowMenedzer : Menedzer<DokumentZK, IZamowienieOdKlienta>, IZamowieniaOdKlientow
    {
        public ZamowieniaOdKlientowMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class ZamowieniaDoDostawcowMenedzer : Menedzer<DokumentZD, IZamowienieDoDostawcy>, IZamowieniaDoDostawcow
    {
        public ZamowieniaDoDostawcowMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class RozchodyWewnetrzneMenedzer : Menedzer<DokumentRW, IRozchodWewnetrzny>, IRozchodyWewnetrzne
    {
        public RozchodyWewnetrzneMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class PrzychodyWewnetrzneMenedzer : Menedzer<DokumentPW, IPrzychodWewnetrzny>, IPrzychodyWewnetrzne
    {
        public PrzychodyWewnetrzneMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class KorektyWydanZewnetrznychMenedzer : Menedzer<DokumentKWZ, IObiektBiznesowy<DokumentKWZ>>, IKorektyWydanZewnetrznych
    {
        public KorektyWydanZewnetrznychMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class KorektyRozchodowWewnetrznychMenedzer : Menedzer<DokumentKRW, IObiektBiznesowy<DokumentKRW>>, IKorektyRozchodowWewnetrznych
    {
        public KorektyRozchodowWewnetrznychMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class KorektyPrzychodowWewnetrznychMenedzer : Menedzer<DokumentKPW, IObiektBiznesowy<DokumentKPW>>, IKorektyPrzychodowWewnetrznych
    {
        public KorektyPrzychodowWewnetrznychMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class KorektyPrzyjecZewnetrznychMenedzer : Menedzer<DokumentKPZ, IObiektBiznesowy<DokumentKPZ>>, IKorektyPrzyjecZewnetrznych
    {
        public KorektyPrzyjecZewnetrznychMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class WydaniaMiedzymagazynoweMenedzer : Menedzer<DokumentMMW, IObiektBiznesowy<DokumentMMW>>, IWydaniaMiedzymagazynowe
    {
        public WydaniaMiedzymagazynoweMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class PrzyjeciaMiedzymagazynoweMenedzer : Menedzer<DokumentMMP, IObiektBiznesowy<DokumentMMP>>, IPrzyjeciaMiedzymagazynowe
    {
        public PrzyjeciaMiedzymagazynoweMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class KategorieDokumentowMenedzer : Menedzer<KategoriaDokumentu, IObiektBiznesowy<KategoriaDokumentu>>, IKategorieDokumentow
    {
        public KategorieDokumentowMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class SposobyDostawMenedzer : Menedzer<SposobDostawy, IObiektBiznesowy<SposobDostawy>>, ISposobyDostaw
    {
        public SposobyDostawMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class StatusyDokumentowMenedzer : IStatusyDokumentow
    {
        public StatusyDokumentowMenedzer(Uchwyt uchwyt)
        {
            DaneDomyslne = new StatusyDokumentowDaneDomyslne(uchwyt.Baza);
        }

        public IStatusyDokumentowDaneDomyslne DaneDomyslne { get; }
    }

    /// <summary>The default statuses every nexo database holds: stored when first asked for.</summary>
    internal partial class StatusyDokumentowDaneDomyslne : IStatusyDokumentowDaneDomyslne
    {
        readonly Baza baza;

        public StatusyDokumentowDaneDomyslne(Baza baza)
        {
            this.baza = baza;
        }

        StatusDokumentu Status(string nazwa)
        {
            return baza.Domyslna(s => s.Nazwa == nazwa, () => new StatusDokumentu { Nazwa = nazwa });
        }

        public StatusDokumentu Rozchod_RezerwowaneDostawy { get { return Status("Rezerwowane dostawy"); } }
        public StatusDokumentu Rozchod_WydanyTowar { get { return Status("Wydany towar"); } }
        public StatusDokumentu Przychod_PrzyjetyTowar { get { return Status("Przyjęty towar"); } }
        public StatusDokumentu Sprzedaz_WydanoWykonano { get { return Status("Wydano/wykonano"); } }
        public StatusDokumentu Zakup_PrzyjetoOdebrano { get { return Status("Przyjęto/odebrano"); } }
    }

    internal partial class KonfiguracjeMenedzer : IKonfiguracje
    {
        internal readonly Uchwyt Uchwyt;

        public KonfiguracjeMenedzer(Uchwyt uchwyt)
        {
            Uchwyt = uchwyt;
        }
    }

    #endregion
}

namespace InsERT.Moria.Flagi
{
    public partial interface IFlagiWlasne
    {
        DaneEncji<FlagaWlasna> Dane { get; }
        IObiektBiznesowy<FlagaWlasna> Utworz();
    }

    internal partial class FlagiWlasneMenedzer : Menedzer<FlagaWlasna, IObiektBiznesowy<FlagaWlasna>>, IFlagiWlasne
    {
        public FlagiWlasneMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }
}

namespace InsERT.Moria.Narzedzia.Prywatne
{
    public static partial class KolekcjeRozszerzenia
    {
        /// <summary>Adds the element to the collection.</summary>
        public static void Add2<T>(this ICollection<T> kolekcja, T element)
        {
            kolekcja.Add(element);
        }
    }
}
