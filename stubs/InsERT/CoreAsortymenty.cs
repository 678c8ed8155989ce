// Stand-in for InsERT nexo's SDK (Sfera): products, their features, groups and units, VAT rates, price
// lists and simple custom fields, over the in-memory nexo database.
// Utworz() on ICenniki and IPolaWlasne is how a test or an example puts in what nexo's own screens enter.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Asortymenty
{
    public partial interface IAsortymenty
    {
        DaneEncji<Asortyment> Dane { get; }
        IAsortyment Znajdz(Asortyment asortyment);
        IAsortyment Utworz();
    }

    public partial interface IAsortyment : IObiektBiznesowy<Asortyment>
    {
        JednostkiMiaryAsortymentu JednostkiMiary { get; }
    }

    public partial class JednostkiMiaryAsortymentu
    {
        readonly Asortyment asortyment;

        internal JednostkiMiaryAsortymentu(Asortyment asortyment)
        {
            this.asortyment = asortyment;
        }

        public JednostkaMiaryAsortymentu PobierzPodstawowaJednostkaMiary()
        {
            return asortyment.PodstawowaJednostkaMiaryAsortymentu;
        }

        /// <summary>Makes the unit the product's base unit (and its sales unit when it has none).</summary>
        public JednostkaMiaryAsortymentu DodajPodstawowaJednostkeMiary(JednostkaMiary jednostka)
        {
            var jma = new JednostkaMiaryAsortymentu { JednostkaMiary = jednostka, Asortyment = asortyment };
            asortyment.PodstawowaJednostkaMiaryAsortymentu = jma;
            if (asortyment.JednostkaSprzedazy == null)
                asortyment.JednostkaSprzedazy = jma;
            return jma;
        }
    }

    public partial interface ICechyAsortymentu
    {
        DaneEncji<CechaAsortymentu> Dane { get; }
        ICechaAsortymentu Znajdz(string nazwa);
        ICechaAsortymentu Utworz();
    }

    public partial interface ICechaAsortymentu : IObiektBiznesowy<CechaAsortymentu> { }

    public partial interface IGrupyAsortymentu
    {
        DaneEncji<GrupaAsortymentu> Dane { get; }
        IGrupaAsortymentu Znajdz(string nazwa);
        IGrupaAsortymentu Utworz();
    }

    public partial interface IGrupaAsortymentu : IObiektBiznesowy<GrupaAsortymentu> { }

    public partial interface IJednostkiMiar
    {
        IJednostkaMiary Znajdz(string symbol);
        IJednostkaMiary Utworz();
        JednostkiMiarDaneDomyslne DaneDomyslne { get; }
    }

    public partial interface IJednostkaMiary : IObiektBiznesowy<JednostkaMiary> { }

    public partial class JednostkiMiarDaneDomyslne
    {
        readonly Baza baza;

        internal JednostkiMiarDaneDomyslne(Baza baza)
        {
            this.baza = baza;
        }

        public JednostkaMiary Sztuka
        {
            get { return baza.Domyslna(j => j.Symbol == "szt", () => new JednostkaMiary { Symbol = "szt", Nazwa = "sztuka" }); }
        }
    }

    internal partial class AsortymentyMenedzer : Menedzer<Asortyment, IAsortyment>, IAsortymenty
    {
        public AsortymentyMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class AsortymentBO : ObiektBiznesowy<Asortyment>, IAsortyment
    {
        public AsortymentBO(Uchwyt uchwyt, Asortyment dane) : base(uchwyt, dane)
        {
            JednostkiMiary = new JednostkiMiaryAsortymentu(dane);
        }

        public JednostkiMiaryAsortymentu JednostkiMiary { get; }

        protected override IEnumerable<string> Sprawdz()
        {
            if (string.IsNullOrWhiteSpace(Dane.Symbol))
                yield return "Symbol: pole wymagane.";
            else if (Uchwyt.Baza.Encje.OfType<Asortyment>().Any(a => a != Dane && a.Symbol == Dane.Symbol))
                yield return "Symbol: istnieje już asortyment o symbolu " + Dane.Symbol + ".";
        }
    }

    internal partial class CechyAsortymentuMenedzer : Menedzer<CechaAsortymentu, ICechaAsortymentu>, ICechyAsortymentu
    {
        public CechyAsortymentuMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public ICechaAsortymentu Znajdz(string nazwa)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(c => c.Nazwa == nazwa));
        }
    }

    internal partial class CechaAsortymentuBO : ObiektBiznesowy<CechaAsortymentu>, ICechaAsortymentu
    {
        public CechaAsortymentuBO(Uchwyt uchwyt, CechaAsortymentu dane) : base(uchwyt, dane) { }

        protected override IEnumerable<string> Sprawdz()
        {
            if (string.IsNullOrWhiteSpace(Dane.Nazwa))
                yield return "Nazwa: pole wymagane.";
        }
    }

    internal partial class GrupyAsortymentuMenedzer : Menedzer<GrupaAsortymentu, IGrupaAsortymentu>, IGrupyAsortymentu
    {
        public GrupyAsortymentuMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public IGrupaAsortymentu Znajdz(string nazwa)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(g => g.Nazwa == nazwa));
        }
    }

    internal partial class GrupaAsortymentuBO : ObiektBiznesowy<GrupaAsortymentu>, IGrupaAsortymentu
    {
        public GrupaAsortymentuBO(Uchwyt uchwyt, GrupaAsortymentu dane) : base(uchwyt, dane) { }

        protected override IEnumerable<string> Sprawdz()
        {
            if (string.IsNullOrWhiteSpace(Dane.Nazwa))
                yield return "Nazwa: pole wymagane.";
        }
    }

    internal partial class JednostkiMiarMenedzer : Menedzer<JednostkaMiary, IJednostkaMiary>, IJednostkiMiar
    {
        public JednostkiMiarMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public IJednostkaMiary Znajdz(string symbol)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(j => j.Symbol == symbol));
        }

        public JednostkiMiarDaneDomyslne DaneDomyslne
        {
            get { return new JednostkiMiarDaneDomyslne(Uchwyt.Baza); }
        }
    }

    internal partial class JednostkaMiaryBO : ObiektBiznesowy<JednostkaMiary>, IJednostkaMiary
    {
        public JednostkaMiaryBO(Uchwyt uchwyt, JednostkaMiary dane) : base(uchwyt, dane) { }
    }
}

namespace InsERT.Moria.Slowniki
{
    public partial interface IStawkiVat
    {
        IStawkaVat Znajdz(string symbol);
        IStawkaVat Utworz();
        StawkiVatDaneDomyslne DaneDomyslne { get; }
    }

    public partial interface IStawkaVat : IObiektBiznesowy<StawkaVat> { }

    public partial class StawkiVatDaneDomyslne
    {
        readonly Baza baza;

        internal StawkiVatDaneDomyslne(Baza baza)
        {
            this.baza = baza;
        }

        public StawkaVat Stawka23
        {
            get { return baza.Domyslna(s => s.Symbol == "23", () => new StawkaVat { Symbol = "23", Nazwa = "Stawka VAT 23%", Stawka = 0.23m }); }
        }
    }

    internal partial class StawkiVatMenedzer : Menedzer<StawkaVat, IStawkaVat>, IStawkiVat
    {
        public StawkiVatMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public IStawkaVat Znajdz(string symbol)
        {
            return Znajdz(Dane.Wszystkie().FirstOrDefault(s => s.Symbol == symbol));
        }

        public StawkiVatDaneDomyslne DaneDomyslne
        {
            get { return new StawkiVatDaneDomyslne(Uchwyt.Baza); }
        }
    }

    internal partial class StawkaVatBO : ObiektBiznesowy<StawkaVat>, IStawkaVat
    {
        public StawkaVatBO(Uchwyt uchwyt, StawkaVat dane) : base(uchwyt, dane) { }
    }
}

namespace InsERT.Moria.CennikiICeny
{
    public partial interface ICenniki
    {
        DaneEncji<Cennik> Dane { get; }
        IObiektBiznesowy<Cennik> Utworz();
    }

    internal partial class CennikiMenedzer : Menedzer<Cennik, IObiektBiznesowy<Cennik>>, ICenniki
    {
        public CennikiMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }
}

namespace InsERT.Moria.PolaWlasne
{
    /// <summary>Definition of a simple custom field (PoleWlasne1..8) of an entity type: its name.</summary>
    public partial class ProstePoleWlasne : Encja
    {
        public Type TypEncji { get; set; }
        public string NazwaPola { get; set; }
    }

    public partial interface IPolaWlasne
    {
        IEnumerable<ProstePoleWlasne> PobierzProstePolaWlasne<T>();
        IObiektBiznesowy<ProstePoleWlasne> Utworz();
    }

    internal partial class PolaWlasneMenedzer : Menedzer<ProstePoleWlasne, IObiektBiznesowy<ProstePoleWlasne>>, IPolaWlasne
    {
        public PolaWlasneMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public IEnumerable<ProstePoleWlasne> PobierzProstePolaWlasne<T>()
        {
            return Dane.Wszystkie().Where(p => p.TypEncji == typeof(T)).ToList();
        }
    }
}
