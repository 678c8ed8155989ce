// Stand-in for InsERT nexo's SDK (Sfera): business objects and managers over the in-memory nexo database.
// Plain stand-in, not nexo. A business object edits the stored entity itself; Zapisz() checks it, stores
// it and gives it an Id. Wszystkie() runs LINQ to objects over what is stored, so a query that goes
// through a missing reference throws where nexo's SQL would pass the row over.
// A part adds members in its own file: partial interface for the surface, partial class for the body.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;

namespace InsERT.Mox.ObiektyBiznesowe
{
    /// <summary>An entity opened for editing; Zapisz stores it.</summary>
    public partial interface IObiektBiznesowy : IDisposable
    {
        /// <summary>Checks and stores the entity; false, with Bledy filled, when a check fails.</summary>
        bool Zapisz();
        /// <summary>Errors of the last Zapisz.</summary>
        IList<string> Bledy { get; }
    }

    public partial interface IObiektBiznesowy<T> : IObiektBiznesowy
    {
        T Dane { get; }
    }

    /// <summary>The Dane of a manager: the stored entities of one type.</summary>
    public partial class DaneEncji<T> where T : Encja
    {
        internal readonly Baza Baza;

        internal DaneEncji(Baza baza)
        {
            Baza = baza;
        }

        public IQueryable<T> Wszystkie()
        {
            return Baza.Encje.OfType<T>().ToList().AsQueryable();
        }

        public IQueryable<T> Wszystkie(Expression<Func<T, bool>> warunek)
        {
            return Wszystkie().Where(warunek);
        }
    }

    internal partial class ObiektBiznesowy<T> : IObiektBiznesowy<T> where T : Encja
    {
        internal readonly Uchwyt Uchwyt;
        bool zwolniony;

        public ObiektBiznesowy(Uchwyt uchwyt, T dane)
        {
            Uchwyt = uchwyt;
            Dane = dane;
        }

        public T Dane { get; }
        public IList<string> Bledy { get; } = new List<string>();

        /// <summary>What stops the save; none unless a business object names its rules.</summary>
        protected virtual IEnumerable<string> Sprawdz()
        {
            return Enumerable.Empty<string>();
        }

        public virtual bool Zapisz()
        {
            if (zwolniony)
                throw new ObjectDisposedException(GetType().Name);
            Bledy.Clear();
            foreach (string blad in Sprawdz())
                Bledy.Add(blad);
            if (Bledy.Count > 0)
                return false;
            Uchwyt.Baza.Zapisz(Dane);
            return true;
        }

        public void Dispose()
        {
            zwolniony = true;
        }
    }

    /// <summary>Manager: Dane over the stored entities, Znajdz opens one, Utworz opens a new one.</summary>
    internal abstract partial class Menedzer<T, TBO> where T : Encja, new() where TBO : class, IObiektBiznesowy<T>
    {
        internal readonly Uchwyt Uchwyt;

        protected Menedzer(Uchwyt uchwyt)
        {
            Uchwyt = uchwyt;
            Dane = new DaneEncji<T>(uchwyt.Baza);
        }

        public DaneEncji<T> Dane { get; }

        public TBO Znajdz(T encja)
        {
            return encja == null ? null : Uchwyt.Otworz<TBO>(encja);
        }

        public TBO Utworz()
        {
            return Uchwyt.Otworz<TBO>(new T());
        }

        protected TBO Utworz(Action<T> ustaw)
        {
            TBO obiekt = Utworz();
            ustaw(obiekt.Dane);
            return obiekt;
        }
    }
}
