// Stand-in for InsERT nexo's SDK (Sfera): what the stock-level import (Stany) asks of it, over the in-memory
// nexo database: products found by symbol, the default internal-receipt (PW) configuration and a PW made
// from it, net price and net value of a line, one-off service lines, and the delivery data (code, expiry,
// description) that a receipt split writes into the line's deliveries.
using System;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;

namespace InsERT.Moria.ModelDanych
{
    /// <summary>Configuration a document is made from; the document takes its kind (Symbol) from it.</summary>
    public partial class KonfiguracjaDokumentu : Encja
    {
        public string Symbol { get; set; }
    }

    public partial class PozycjaDokumentu
    {
        public WartoscPozycjiDokumentu Wartosc { get; } = new WartoscPozycjiDokumentu();
        /// <summary>Name and unit of a one-off service: a line with no product.</summary>
        public string NazwaUslugiJednorazowej { get; internal set; }
        public string JednostkaUslugiJednorazowej { get; internal set; }
    }

    public partial class CenaPozycjiDokumentu
    {
        public decimal NettoPrzedRabatem { get; set; }
    }

    public partial class WartoscPozycjiDokumentu
    {
        public decimal NettoPoRabacie { get; set; }
    }

    public partial class DostawaPozycji
    {
        public DateTime? TerminWaznosci { get; set; }
        public string OpisDostawy { get; set; }
    }
}

namespace InsERT.Moria.Dokumenty.Logistyka
{
    public partial interface IKonfiguracje
    {
        KonfiguracjeDaneDomyslne DaneDomyslne { get; }
    }

    /// <summary>The default configurations every nexo database holds: stored when first asked for.</summary>
    public partial class KonfiguracjeDaneDomyslne
    {
        readonly Baza baza;

        internal KonfiguracjeDaneDomyslne(Baza baza)
        {
            this.baza = baza;
        }

        public KonfiguracjaDokumentu PrzychodWewnetrzny
        {
            get { return baza.Domyslna(k => k.Symbol == "PW", () => new KonfiguracjaDokumentu { Symbol = "PW" }); }
        }
    }

    internal partial class KonfiguracjeMenedzer
    {
        public KonfiguracjeDaneDomyslne DaneDomyslne
        {
            get { return new KonfiguracjeDaneDomyslne(Uchwyt.Baza); }
        }
    }

    public partial interface IPrzychodyWewnetrzne
    {
        IPrzychodWewnetrzny Utworz(KonfiguracjaDokumentu konfiguracja);
    }

    internal partial class PrzychodyWewnetrzneMenedzer
    {
        public IPrzychodWewnetrzny Utworz(KonfiguracjaDokumentu konfiguracja)
        {
            return Utworz(d => d.Symbol = konfiguracja.Symbol);
        }
    }

    public partial interface IPrzychodWewnetrzny
    {
        PozycjeDokumentu Pozycje { get; }
    }

    public partial class PozycjeDokumentu
    {
        /// <summary>Adds a line of a one-off service, named on the line itself instead of a product.</summary>
        public PozycjaDokumentu DodajUslugeJednorazowa(string nazwa, decimal ilosc, string jednostka)
        {
            var pozycja = new PozycjaDokumentu { NazwaUslugiJednorazowej = nazwa, JednostkaUslugiJednorazowej = jednostka, Ilosc = ilosc, LP = dokument.Encja.Pozycje.Count + 1 };
            pozycja.Id = dokument.Baza.NoweId();
            dokument.Encja.Pozycje.Add(pozycja);
            dokument.WymagaPrzeliczenia = true;
            return pozycja;
        }
    }

    public partial interface IPozycjaRozbiciaPrzyjeciowa
    {
        string KodDostawy { get; set; }
        DateTime? TerminWaznosci { get; set; }
        string OpisDostawy { get; set; }
        /// <summary>The split this row belongs to.</summary>
        IRozbiciePozycji RozbiciePozycji { get; }
    }

    internal partial class PozycjaRozbicia
    {
        public DateTime? TerminWaznosci { get; set; }
        public string OpisDostawy { get; set; }
        public IRozbiciePozycji RozbiciePozycji { get; internal set; }
    }
}
