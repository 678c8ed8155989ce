// Stand-in for InsERT nexo's SDK (Sfera): connecting, the handle (Uchwyt), operator sign-in and the
// in-memory nexo database. MenedzerPolaczen.Polacz gives a Uchwyt over the database named by server and
// database (one per name in this process, empty at first); there is no SQL Server behind it.
// PodajObiektTypu<T>() gives the class of this assembly that implements T, so a part that adds a
// manager only writes its interface and its class.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.PolaWlasne2;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Mox.Product
{
    public enum ProductId
    {
        Subiekt
    }
}

namespace InsERT.Moria.Sfera
{
    public partial class DanePolaczenia
    {
        static DanePolaczenia odebrane;

        internal string Serwer { get; private set; }
        internal string Baza { get; private set; }
        internal bool UwierzytelnianieWindows { get; private set; }
        internal string Uzytkownik { get; private set; }
        internal string Haslo { get; private set; }

        public static DanePolaczenia Jawne(string serwer, string baza)
        {
            return Jawne(serwer, baza, true, null, null);
        }

        public static DanePolaczenia Jawne(string serwer, string baza, bool uwierzytelnianieWindows, string uzytkownik, string haslo)
        {
            return new DanePolaczenia { Serwer = serwer, Baza = baza, UwierzytelnianieWindows = uwierzytelnianieWindows, Uzytkownik = uzytkownik, Haslo = haslo };
        }

        /// <summary>The connection data of the nexo this program runs with: here, that of the last connection made.</summary>
        public static DanePolaczenia Odbierz()
        {
            if (odebrane == null)
                throw new InvalidOperationException("Brak danych połączenia do odebrania.");
            return odebrane;
        }

        internal static void Zapamietaj(DanePolaczenia dane)
        {
            odebrane = dane;
        }

        internal string ConnectionString
        {
            get
            {
                var b = new SqlConnectionStringBuilder { DataSource = Serwer, InitialCatalog = Baza, IntegratedSecurity = UwierzytelnianieWindows };
                if (!UwierzytelnianieWindows)
                {
                    b.UserID = Uzytkownik;
                    b.Password = Haslo;
                }
                return b.ConnectionString;
            }
        }
    }

    public partial class MenedzerPolaczen
    {
        public bool DostepDoUI { get; set; }

        public Uchwyt Polacz(DanePolaczenia dane, InsERT.Mox.Product.ProductId produkt)
        {
            if (string.IsNullOrWhiteSpace(dane.Serwer) || string.IsNullOrWhiteSpace(dane.Baza))
                throw new ArgumentException("Nie podano serwera lub bazy danych nexo.");
            DanePolaczenia.Zapamietaj(dane);
            return new Uchwyt(InsERT.Moria.Sfera.Baza.Podaj(dane.Serwer, dane.Baza), dane);
        }
    }

    public partial class Uchwyt : IDisposable
    {
        static readonly Dictionary<Type, Type> implementacje = new Dictionary<Type, Type>();
        internal readonly Baza Baza;
        readonly SqlConnection polaczenie;
        bool zwolniony;

        internal Uchwyt(Baza baza, DanePolaczenia dane)
        {
            Baza = baza;
            polaczenie = new SqlConnection(dane.ConnectionString);
        }

        /// <summary>The operator signed in on this handle.</summary>
        internal Uzytkownik Operator { get; private set; }

        public T PodajObiektTypu<T>()
        {
            if (zwolniony)
                throw new ObjectDisposedException(nameof(Uchwyt));
            return (T)Activator.CreateInstance(Implementacja(typeof(T)), this);
        }

        /// <summary>Opens an entity as the business object TBO.</summary>
        internal TBO Otworz<TBO>(Encja encja)
        {
            return (TBO)Activator.CreateInstance(Implementacja(typeof(TBO)), this, encja);
        }

        static Type Implementacja(Type typ)
        {
            lock (implementacje)
            {
                Type klasa;
                if (!implementacje.TryGetValue(typ, out klasa))
                {
                    if (typ.IsGenericType && typ.GetGenericTypeDefinition() == typeof(IObiektBiznesowy<>))
                    {
                        Type encja = typ.GetGenericArguments()[0];
                        klasa = (typeof(Dokument).IsAssignableFrom(encja) ? typeof(InsERT.Moria.Dokumenty.Logistyka.DokumentBO<>) : typeof(ObiektBiznesowy<>)).MakeGenericType(encja);
                    }
                    else
                        klasa = typeof(Uchwyt).Assembly.GetTypes().SingleOrDefault(t => t.IsClass && !t.IsAbstract && typ.IsAssignableFrom(t));
                    if (klasa == null)
                        throw new NotSupportedException("Stand-in SDK nie ma klasy dla " + typ.FullName + ".");
                    implementacje[typ] = klasa;
                }
                return klasa;
            }
        }

        public IPolaWlasneAdv2Accessor UtworzPolaWlasneAdv2Accessor(object encja, bool doZapisu)
        {
            return new PolaWlasneAdv2Accessor((Encja)encja, Baza, doZapisu);
        }

        /// <summary>Signs in the operator whose login and password are stored in this database.</summary>
        public bool ZalogujOperatora(string login, string haslo)
        {
            return Zaloguj(Baza.Encje.OfType<Uzytkownik>().FirstOrDefault(u => u.Login == login), haslo);
        }

        public bool ZalogujOperatora(Guid login, string haslo)
        {
            return Zaloguj(Baza.Encje.OfType<Uzytkownik>().FirstOrDefault(u => u.Id == login), haslo);
        }

        bool Zaloguj(Uzytkownik uzytkownik, string haslo)
        {
            if (uzytkownik == null || uzytkownik.Haslo != haslo)
                return false;
            Operator = uzytkownik;
            return true;
        }

        /// <summary>A SqlConnection built from the connection data; the stand-in never opens it.</summary>
        public SqlConnection PodajPolaczenie()
        {
            return polaczenie;
        }

        public void Dispose()
        {
            zwolniony = true;
            polaczenie.Dispose();
        }
    }

    /// <summary>One nexo database in memory, found by server and database name.</summary>
    internal partial class Baza
    {
        static readonly Dictionary<string, Baza> bazy = new Dictionary<string, Baza>();
        internal readonly List<Encja> Encje = new List<Encja>();
        int ostatnieId;

        internal static Baza Podaj(string serwer, string nazwa)
        {
            string klucz = (serwer + "|" + nazwa).ToLowerInvariant();
            lock (bazy)
            {
                Baza baza;
                if (!bazy.TryGetValue(klucz, out baza))
                    bazy[klucz] = baza = new Baza();
                return baza;
            }
        }

        internal int NoweId()
        {
            return ++ostatnieId;
        }

        /// <summary>Stores the entity (the first time it gets its Id) and notes the time of the change.</summary>
        internal void Zapisz(Encja encja)
        {
            if (encja.Baza == null)
            {
                encja.Id = NoweId();
                encja.Baza = this;
                Encje.Add(encja);
            }
            encja.Zmieniono = DateTime.Now;
        }

        /// <summary>A default entry that every nexo database holds: found among the stored ones, stored when first asked for.</summary>
        internal T Domyslna<T>(Func<T, bool> jest, Func<T> nowa) where T : Encja
        {
            T encja = Encje.OfType<T>().FirstOrDefault(jest);
            if (encja == null)
                Zapisz(encja = nowa());
            return encja;
        }
    }
}

namespace InsERT.Moria.Uzytkownicy
{
    /// <summary>Operators of the database (the stand-in's way to put one in for ZalogujOperatora).</summary>
    public partial interface IUzytkownicy
    {
        IObiektBiznesowy<Uzytkownik> Utworz();
    }

    internal partial class UzytkownicyMenedzer : Menedzer<Uzytkownik, IObiektBiznesowy<Uzytkownik>>, IUzytkownicy
    {
        public UzytkownicyMenedzer(InsERT.Moria.Sfera.Uchwyt uchwyt) : base(uchwyt) { }
    }
}
