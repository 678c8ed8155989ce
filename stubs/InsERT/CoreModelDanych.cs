// Stand-in for InsERT nexo's SDK (Sfera): the entities (InsERT.Moria.ModelDanych) that the helper library
// reads and writes, as plain classes. What a query reads through them was stored, or is computed from
// what is stored (stock levels, the products of a feature or group).
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.PolaWlasne2;
using InsERT.Moria.Sfera;

namespace InsERT.Moria.ModelDanych
{
    /// <summary>Base of the stored entities: Id given by the first Zapisz.</summary>
    public abstract partial class Encja
    {
        public int Id { get; internal set; }
        internal Baza Baza;
        internal DateTime Zmieniono;
        /// <summary>Values of advanced custom fields, by field name.</summary>
        internal readonly Dictionary<string, object> PolaWlasneAdv = new Dictionary<string, object>();
    }

    #region Asortyment

    public partial class Asortyment : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public RodzajAsortymentu Rodzaj { get; set; }
        public PolaWlasneAsortymentu PolaWlasne { get; } = new PolaWlasneAsortymentu();
        public ICollection<CechaAsortymentu> Cechy { get; } = new List<CechaAsortymentu>();
        public GrupaAsortymentu Grupa { get; set; }
        public StawkaVat StawkaVatSprzedaz { get; set; }
        public StawkaVat StawkaVatKupno { get; set; }
        public JednostkaMiaryAsortymentu PodstawowaJednostkaMiaryAsortymentu { get; internal set; }
        public JednostkaMiaryAsortymentu JednostkaSprzedazy { get; set; }
        public DaneAsortymentuDostawcy DaneAsortymentuDostawcyPodstawowego { get; set; }

        /// <summary>Stock by warehouse, summed from the stored warehouse documents (receipts add, issues take away).</summary>
        public ICollection<StanMagazynowy> StanyMagazynowe
        {
            get
            {
                if (Baza == null)
                    return new List<StanMagazynowy>();
                return Baza.Encje.OfType<Dokument>().Where(d => d.Magazyn != null && d.ZnakMagazynowy != 0)
                    .SelectMany(d => d.Pozycje.Where(p => p.Asortyment == this).Select(p => new { d.Magazyn, Ilosc = d.ZnakMagazynowy * p.Ilosc }))
                    .GroupBy(x => x.Magazyn)
                    .Select(g => new StanMagazynowy { Magazyn = g.Key, IloscDostepna = g.Sum(x => x.Ilosc) })
                    .ToList();
            }
        }
    }

    public partial class RodzajAsortymentu : Encja
    {
        public bool Usluga { get; set; }
    }

    public static partial class RodzajAsortymentuRozszerzenia
    {
        /// <summary>A product without a kind is a good.</summary>
        public static bool CzyUsluga(this RodzajAsortymentu rodzaj)
        {
            return rodzaj != null && rodzaj.Usluga;
        }
    }

    public partial class PolaWlasneAsortymentu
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

    public partial class DaneAsortymentuDostawcy
    {
        public string Symbol { get; set; }
    }

    public partial class StanMagazynowy
    {
        public Magazyn Magazyn { get; set; }
        public decimal IloscDostepna { get; set; }
    }

    public partial class JednostkaMiary : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public int Precyzja { get; set; }
    }

    public partial class JednostkaMiaryAsortymentu
    {
        public JednostkaMiary JednostkaMiary { get; set; }
        public KodKreskowy PodstawowyKodKreskowy { get; set; }
    }

    public partial class KodKreskowy
    {
        public string Kod { get; set; }
    }

    public partial class CechaAsortymentu : Encja
    {
        public string Nazwa { get; set; }

        public ICollection<Asortyment> Asortymenty
        {
            get { return Baza == null ? new List<Asortyment>() : Baza.Encje.OfType<Asortyment>().Where(a => a.Cechy.Contains(this)).ToList(); }
        }
    }

    public partial class GrupaAsortymentu : Encja
    {
        public string Nazwa { get; set; }

        public ICollection<Asortyment> Asortymenty
        {
            get { return Baza == null ? new List<Asortyment>() : Baza.Encje.OfType<Asortyment>().Where(a => a.Grupa == this).ToList(); }
        }
    }

    public partial class StawkaVat : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public decimal Stawka { get; set; }
    }

    public partial class Cennik : Encja
    {
        public string Tytul { get; set; }
        public bool Bazowy { get; set; }
    }

    #endregion

    #region Podmiot, słowniki

    public partial class Podmiot : Encja
    {
        public string Symbol { get; set; }
        public string NazwaSkrocona { get; set; }
        public string NIP { get; set; }
        public string NIPUE { get; set; }
        public Firma Firma { get; set; }
        public Osoba Osoba { get; set; }
        public Adres AdresPodstawowy { get; } = new Adres();
        /// <summary>Marks the own company (the firm the database belongs to).</summary>
        public bool MojaFirma { get; set; }

        public bool JestMojaFirma()
        {
            return MojaFirma;
        }

        public PolaWlasneAdv2Encji PolaWlasneAdv2
        {
            get { return new PolaWlasneAdv2Encji(this); }
        }
    }

    public partial class Firma
    {
        public string Nazwa { get; set; }
        public string REGON { get; set; }
    }

    public partial class Osoba
    {
        public string Imie { get; set; }
        public string Nazwisko { get; set; }
        public string PESEL { get; set; }
    }

    public partial class Adres
    {
        public string LiniaCalosc { get; set; } = "";
    }

    public partial class Magazyn : Encja
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
    }

    public partial class SposobDostawy : Encja
    {
        public string Nazwa { get; set; }
    }

    public partial class Waluta : Encja
    {
        public new Guid Id { get; internal set; } = Guid.NewGuid();
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
    }

    public partial class RachunekBankowy : Encja
    {
        public string Nazwa { get; set; }
        public string Opis { get; set; }
    }

    public partial class FormaPlatnosci : Encja
    {
    }

    public partial class Uzytkownik : Encja
    {
        public new Guid Id { get; internal set; } = Guid.NewGuid();
        public string Login { get; set; }
        public string Haslo { get; set; }
    }

    #endregion

    #region Dokumenty

    public partial class KategoriaDokumentu : Encja
    {
        public string Nazwa { get; set; }
    }

    public partial class StatusDokumentu : Encja
    {
        public string Nazwa { get; set; }
    }

    public partial class FlagaWlasna : Encja
    {
        public string Opis { get; set; }
    }

    public partial class Dokument : Encja
    {
        /// <summary>Kind of document, e.g. FS, PA, WZ, PZv.</summary>
        public string Symbol { get; set; }
        public Podmiot Podmiot { get; set; }
        public Magazyn Magazyn { get; set; }
        public ICollection<PozycjaDokumentu> Pozycje { get; } = new List<PozycjaDokumentu>();
        public KategoriaDokumentu KategoriaDokumentu { get; set; }
        public StatusDokumentu StatusDokumentu { get; set; }
        public FlagaWlasna FlagaWlasna { get; set; }
        /// <summary>Gross value, set by Przelicz.</summary>
        public decimal WartoscBrutto { get; set; }

        /// <summary>+1 for a receipt into the warehouse, -1 for an issue, 0 for no stock change.</summary>
        internal virtual int ZnakMagazynowy { get { return 0; } }
        /// <summary>True where a line splits into the deliveries it brings in, false where into those it takes.</summary>
        internal virtual bool RozbiciePrzyjeciowe { get { return false; } }
    }

    public partial class DokumentDS : Dokument
    {
        public PolaWlasneAdv2Encji PobierzEncjeZaawansowanychPolWlasnych()
        {
            return new PolaWlasneAdv2Encji(this);
        }
    }

    public partial class DokumentDZ : Dokument
    {
        internal override bool RozbiciePrzyjeciowe { get { return true; } }
    }

    public partial class DokumentWZ : Dokument
    {
        internal override int ZnakMagazynowy { get { return -1; } }
    }

    public partial class DokumentPZ : Dokument
    {
        internal override int ZnakMagazynowy { get { return 1; } }
        internal override bool RozbiciePrzyjeciowe { get { return true; } }
    }

    public partial class DokumentZK : Dokument
    {
        public DokumentZK() { Symbol = "ZK"; }
    }

    public partial class DokumentZD : Dokument
    {
        public DokumentZD() { Symbol = "ZD"; }
        internal override bool RozbiciePrzyjeciowe { get { return true; } }
    }

    public partial class DokumentPW : Dokument
    {
        public DokumentPW() { Symbol = "PW"; }
        internal override int ZnakMagazynowy { get { return 1; } }
        internal override bool RozbiciePrzyjeciowe { get { return true; } }
    }

    public partial class DokumentRW : Dokument
    {
        public DokumentRW() { Symbol = "RW"; }
        internal override int ZnakMagazynowy { get { return -1; } }
    }

    public partial class DokumentKWZ : Dokument
    {
        public DokumentKWZ() { Symbol = "KWZ"; }
    }

    public partial class DokumentKRW : Dokument
    {
        public DokumentKRW() { Symbol = "KRW"; }
    }

    public partial class DokumentKPW : Dokument
    {
        public DokumentKPW() { Symbol = "KPW"; }
    }

    public partial class DokumentKPZ : Dokument
    {
        public DokumentKPZ() { Symbol = "KPZ"; }
    }

    public partial class DokumentMMW : Dokument
    {
        public DokumentMMW() { Symbol = "MMW"; }
    }

    public partial class DokumentMMP : Dokument
    {
        public DokumentMMP() { Symbol = "MMP"; }
    }

    public partial class PozycjaDokumentu : Encja
    {
        public int LP { get; set; }
        public Asortyment Asortyment { get; set; }
        public decimal Ilosc { get; set; }
        public JednostkaMiaryAsortymentu JednostkaMiary { get; set; }
        public CenaPozycjiDokumentu Cena { get; } = new CenaPozycjiDokumentu();
        /// <summary>The deliveries (batches) the line is split into.</summary>
        public IList<DostawaPozycji> Dostawy { get; } = new List<DostawaPozycji>();
    }

    public partial class CenaPozycjiDokumentu
    {
        public decimal BruttoPoRabacie { get; set; }
    }

    public partial class DostawaPozycji
    {
        public string KodDostawy { get; set; }
        public decimal Ilosc { get; set; }
    }

    #endregion
}
