// Stand-in for InsERT nexo's SDK (Sfera): settlements (InsERT.Moria.Rozrachunki) with their payment
// schedule, and finding a currency by its symbol, over the in-memory nexo database.
// A new settlement holds one schedule line (its payment term); Zapisz stores it when it names a client.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.ModelDanych
{
    /// <summary>A receivable (Typ 1) or a liability (Typ 2) of a client.</summary>
    public partial class Rozrachunek : Encja
    {
        public Podmiot Podmiot { get; set; }
        public byte Typ { get; set; }
        public string DokumentZrodlowy { get; set; }
        public DateTime DataDokumentuZrodlowego { get; set; }
        public DateTime DataPowstania { get; set; }
        public string Tytul { get; set; }
        public bool WymagaRozliczeniaPodzielonaPlatnoscia { get; set; }
        /// <summary>0 any, 1 cash, 2 bank, 4 repayment.</summary>
        public int DomyslnySposobRozliczania { get; set; }
        public ICollection<PozycjaHarmonogramuRozrachunku> Pozycje { get; } = new List<PozycjaHarmonogramuRozrachunku> { new PozycjaHarmonogramuRozrachunku() };
        public Waluta Waluta { get; set; }
        public decimal Kwota { get; set; }
        public bool Sciagalny { get; set; }
        public bool Wrazliwy { get; set; }
    }

    /// <summary>One payment term of a settlement.</summary>
    public partial class PozycjaHarmonogramuRozrachunku
    {
        public DateTime TerminPlatnosci { get; set; }
        public decimal KwotaVAT { get; set; }
        /// <summary>Id of the interest function.</summary>
        public Guid FunkcjaWyliczaniaOdsetek { get; set; }
    }
}

namespace InsERT.Moria.Rozrachunki
{
    public partial interface IRozrachunki
    {
        IRozrachunek Utworz();
    }

    public partial interface IRozrachunek : IObiektBiznesowy<Rozrachunek> { }

    internal partial class RozrachunkiMenedzer : Menedzer<Rozrachunek, IRozrachunek>, IRozrachunki
    {
        public RozrachunkiMenedzer(Uchwyt uchwyt) : base(uchwyt) { }
    }

    internal partial class RozrachunekBO : ObiektBiznesowy<Rozrachunek>, IRozrachunek
    {
        public RozrachunekBO(Uchwyt uchwyt, Rozrachunek dane) : base(uchwyt, dane) { }

        protected override IEnumerable<string> Sprawdz()
        {
            if (Dane.Podmiot == null)
                yield return "Podmiot: pole wymagane.";
        }
    }
}
