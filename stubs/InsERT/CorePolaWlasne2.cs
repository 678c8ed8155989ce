// Stand-in for InsERT nexo's SDK (Sfera): advanced custom fields (PolaWlasne2). A field is a stored
// definition (entity type, name, scalar type or dictionary); its values are kept on each entity. A value
// is read or written only for a defined field, and a dictionary value only with a key the dictionary holds.
// System dictionaries are the stored warehouses, currencies or bank accounts; own and SQL dictionaries hold
// their elements in the definition.
// The two enums hold every member name the repository uses (its files name them differently).
// IZaawansowanePolaWlasne.Utworz() is how a test or an example puts in a field definition.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.PolaWlasne2
{
    public enum RodzajSlownikowegoZrodlaDanych
    {
        SlownikSystemowy, WlasnySlownikSystemowy, WlasnySlownikSqlOpartyNaGuid, DaneSystemoweMagazynow, SlownikWlasny, SlownikZSql, Magazyn, SlownikWlasnySql
    }

    public enum TypSkalarnyZaawansowanegoPolaWlasnego
    {
        Tekst, TekstDlugi, PoleAdresu, LiczbaRzeczywista, LiczbaCalkowita, Data, Logiczne, MultiTekst, SlownikWlasny, TakNie, ZaawansowaneListy, MultiList, LiczbaDziesietna, DataCzasowa, TakNieLogiczny
    }

    public partial class ElementSlownikowegoZrodlaDanych<TKlucz>
    {
        public TKlucz Klucz { get; set; }
        public string Wartosc { get; set; }
    }

    public partial interface IZaawansowanePoleWlasne
    {
        string Nazwa { get; }
        bool JestReferencjaDoSlownika { get; }
        RodzajSlownikowegoZrodlaDanych? RodzajSlownika { get; }
        TypSkalarnyZaawansowanegoPolaWlasnego Typ { get; }
    }

    /// <summary>Definition of an advanced custom field of one entity type.</summary>
    public partial class ZaawansowanePoleWlasne : Encja, IZaawansowanePoleWlasne
    {
        public Type TypEncji { get; set; }
        public string Nazwa { get; set; }
        public TypSkalarnyZaawansowanegoPolaWlasnego Typ { get; set; }
        /// <summary>Set for a dictionary field.</summary>
        public RodzajSlownikowegoZrodlaDanych? RodzajSlownika { get; set; }
        public bool JestReferencjaDoSlownika { get { return RodzajSlownika != null; } }
        /// <summary>For a system dictionary: the stored entity type it lists (Magazyn, Waluta, RachunekBankowy).</summary>
        public Type ZrodloSlownika { get; set; }
        /// <summary>For an own or SQL dictionary: its ElementSlownikowegoZrodlaDanych elements.</summary>
        public IList<object> Elementy { get; } = new List<object>();

        internal static ZaawansowanePoleWlasne Dla(Baza baza, Encja encja, string nazwa)
        {
            var pole = baza == null ? null : baza.Encje.OfType<ZaawansowanePoleWlasne>().FirstOrDefault(p => p.TypEncji == encja.GetType() && p.Nazwa == nazwa);
            if (pole == null)
                throw new ArgumentException("Brak zaawansowanego pola własnego " + nazwa + " dla " + encja.GetType().Name + ".");
            return pole;
        }
    }

    public partial interface IZaawansowanePolaWlasne
    {
        bool SprobujPobracZaawansowanePoleWlasne<T>(string nazwa, out IZaawansowanePoleWlasne pole);
        /// <summary>Every stored entity type can carry advanced custom fields.</summary>
        bool ObslugujeZaawansowanePolaWlasne(Type typ);
        bool PosiadaZaawansowanePolaWlasne(Type typ);
        IEnumerable<IZaawansowanePoleWlasne> PobierzZaawansowanePolaWlasne(Type typ);
        IObiektBiznesowy<ZaawansowanePoleWlasne> Utworz();
    }

    internal partial class ZaawansowanePolaWlasneMenedzer : Menedzer<ZaawansowanePoleWlasne, IObiektBiznesowy<ZaawansowanePoleWlasne>>, IZaawansowanePolaWlasne
    {
        public ZaawansowanePolaWlasneMenedzer(Uchwyt uchwyt) : base(uchwyt) { }

        public bool SprobujPobracZaawansowanePoleWlasne<T>(string nazwa, out IZaawansowanePoleWlasne pole)
        {
            pole = Dane.Wszystkie().FirstOrDefault(p => p.TypEncji == typeof(T) && p.Nazwa == nazwa);
            return pole != null;
        }

        public bool ObslugujeZaawansowanePolaWlasne(Type typ)
        {
            return typeof(Encja).IsAssignableFrom(typ);
        }

        public bool PosiadaZaawansowanePolaWlasne(Type typ)
        {
            return Dane.Wszystkie().Any(p => p.TypEncji == typ);
        }

        public IEnumerable<IZaawansowanePoleWlasne> PobierzZaawansowanePolaWlasne(Type typ)
        {
            return Dane.Wszystkie().Where(p => p.TypEncji == typ).ToList();
        }
    }

    /// <summary>Reads and writes the advanced custom fields of one entity by field name.</summary>
    public partial class PolaWlasneAdv2Encji
    {
        readonly Encja encja;

        internal PolaWlasneAdv2Encji(Encja encja)
        {
            this.encja = encja;
        }

        public object PobierzWartoscPola(string nazwa)
        {
            ZaawansowanePoleWlasne.Dla(encja.Baza, encja, nazwa);
            object wartosc;
            return encja.PolaWlasneAdv.TryGetValue(nazwa, out wartosc) ? wartosc : null;
        }

        public void UstawWartoscPola(string nazwa, object wartosc)
        {
            ZaawansowanePoleWlasne.Dla(encja.Baza, encja, nazwa);
            encja.PolaWlasneAdv[nazwa] = wartosc;
        }
    }

    public partial interface IPolaWlasneAdv2Accessor
    {
        string PobierzWartoscTypuTekst(string nazwa);
        IEnumerable<Magazyn> PobierzWartosciTypuSlownikSystemowyMagazynow(string nazwa);
        void UstawWartoscTypuSlownikSystemowyMagazynow(string nazwa, int id);
        IEnumerable<Waluta> PobierzWartosciTypuSlownikSystemowyWalut(string nazwa);
        void UstawWartoscTypuSlownikSystemowyWalut(string nazwa, Guid id);
        IEnumerable<RachunekBankowy> PobierzWartosciTypuSlownikSystemowyRachunkowBankowych(string nazwa);
        void UstawWartoscTypuSlownikSystemowyRachunkowBankowych(string nazwa, int id);
        IEnumerable<ElementSlownikowegoZrodlaDanych<int>> PobierzWartosciTypuSlownikWlasny(string nazwa, bool wszystkie);
        void UstawWartoscTypuSlownikWlasny(string nazwa, int klucz);
        IEnumerable<ElementSlownikowegoZrodlaDanych<Guid>> PobierzWartosciTypuSlownikWlasnySqlByGuid(string nazwa, bool wszystkie);
        void UstawWartoscTypuSlownikWlasnySqlByGuid(string nazwa, Guid klucz);
        IEnumerable<ElementSlownikowegoZrodlaDanych<int>> PobierzWartosciTypuSlownikWlasnySqlByInt(string nazwa, bool wszystkie);
        void UstawWartoscTypuSlownikWlasnySqlByInt(string nazwa, int klucz);
        void UstawWartoscTypuTekst(string nazwa, string wartosc);
        void UstawWartoscTypuLiczbaRzeczywista(string nazwa, decimal wartosc);
        void UstawWartoscTypuLiczbaCalkowita(string nazwa, int wartosc);
        void UstawWartoscTypuData(string nazwa, DateTime wartosc);
        void UstawWartoscTypuLogicznego(string nazwa, bool wartosc);
    }

    internal partial class PolaWlasneAdv2Accessor : IPolaWlasneAdv2Accessor
    {
        readonly Encja encja;
        readonly Baza baza;
        readonly bool doZapisu;

        public PolaWlasneAdv2Accessor(Encja encja, Baza baza, bool doZapisu)
        {
            this.encja = encja;
            this.baza = baza;
            this.doZapisu = doZapisu;
        }

        ZaawansowanePoleWlasne Pole(string nazwa)
        {
            return ZaawansowanePoleWlasne.Dla(baza, encja, nazwa);
        }

        void Ustaw(string nazwa, object wartosc)
        {
            Pole(nazwa);
            if (!doZapisu)
                throw new InvalidOperationException("Dostęp do pól własnych tylko do odczytu.");
            encja.PolaWlasneAdv[nazwa] = wartosc;
        }

        /// <summary>The stored entities a system-dictionary field lists.</summary>
        IEnumerable<T> Systemowy<T>(string nazwa) where T : Encja
        {
            if (Pole(nazwa).ZrodloSlownika != typeof(T))
                throw new InvalidOperationException("Pole " + nazwa + " nie jest słownikiem " + typeof(T).Name + ".");
            return baza.Encje.OfType<T>().ToList();
        }

        IEnumerable<ElementSlownikowegoZrodlaDanych<TKlucz>> Elementy<TKlucz>(string nazwa)
        {
            return Pole(nazwa).Elementy.OfType<ElementSlownikowegoZrodlaDanych<TKlucz>>().ToList();
        }

        static void SprawdzKlucz(bool jest, object klucz)
        {
            if (!jest)
                throw new ArgumentException("Słownik nie zawiera wartości o kluczu " + klucz + ".");
        }

        public string PobierzWartoscTypuTekst(string nazwa)
        {
            Pole(nazwa);
            object wartosc;
            return encja.PolaWlasneAdv.TryGetValue(nazwa, out wartosc) ? Convert.ToString(wartosc) : null;
        }

        public IEnumerable<Magazyn> PobierzWartosciTypuSlownikSystemowyMagazynow(string nazwa) { return Systemowy<Magazyn>(nazwa); }
        public IEnumerable<Waluta> PobierzWartosciTypuSlownikSystemowyWalut(string nazwa) { return Systemowy<Waluta>(nazwa); }
        public IEnumerable<RachunekBankowy> PobierzWartosciTypuSlownikSystemowyRachunkowBankowych(string nazwa) { return Systemowy<RachunekBankowy>(nazwa); }

        public void UstawWartoscTypuSlownikSystemowyMagazynow(string nazwa, int id)
        {
            SprawdzKlucz(Systemowy<Magazyn>(nazwa).Any(m => m.Id == id), id);
            Ustaw(nazwa, id);
        }

        public void UstawWartoscTypuSlownikSystemowyWalut(string nazwa, Guid id)
        {
            SprawdzKlucz(Systemowy<Waluta>(nazwa).Any(w => w.Id == id), id);
            Ustaw(nazwa, id);
        }

        public void UstawWartoscTypuSlownikSystemowyRachunkowBankowych(string nazwa, int id)
        {
            SprawdzKlucz(Systemowy<RachunekBankowy>(nazwa).Any(r => r.Id == id), id);
            Ustaw(nazwa, id);
        }

        public IEnumerable<ElementSlownikowegoZrodlaDanych<int>> PobierzWartosciTypuSlownikWlasny(string nazwa, bool wszystkie) { return Elementy<int>(nazwa); }
        public IEnumerable<ElementSlownikowegoZrodlaDanych<Guid>> PobierzWartosciTypuSlownikWlasnySqlByGuid(string nazwa, bool wszystkie) { return Elementy<Guid>(nazwa); }
        public IEnumerable<ElementSlownikowegoZrodlaDanych<int>> PobierzWartosciTypuSlownikWlasnySqlByInt(string nazwa, bool wszystkie) { return Elementy<int>(nazwa); }

        public void UstawWartoscTypuSlownikWlasny(string nazwa, int klucz) { UstawKlucz(nazwa, klucz); }
        public void UstawWartoscTypuSlownikWlasnySqlByGuid(string nazwa, Guid klucz) { UstawKlucz(nazwa, klucz); }
        public void UstawWartoscTypuSlownikWlasnySqlByInt(string nazwa, int klucz) { UstawKlucz(nazwa, klucz); }

        void UstawKlucz<TKlucz>(string nazwa, TKlucz klucz)
        {
            SprawdzKlucz(Elementy<TKlucz>(nazwa).Any(e => e.Klucz.Equals(klucz)), klucz);
            Ustaw(nazwa, klucz);
        }

        public void UstawWartoscTypuTekst(string nazwa, string wartosc) { Ustaw(nazwa, wartosc); }
        public void UstawWartoscTypuLiczbaRzeczywista(string nazwa, decimal wartosc) { Ustaw(nazwa, wartosc); }
        public void UstawWartoscTypuLiczbaCalkowita(string nazwa, int wartosc) { Ustaw(nazwa, wartosc); }
        public void UstawWartoscTypuData(string nazwa, DateTime wartosc) { Ustaw(nazwa, wartosc); }
        public void UstawWartoscTypuLogicznego(string nazwa, bool wartosc) { Ustaw(nazwa, wartosc); }
    }
}
