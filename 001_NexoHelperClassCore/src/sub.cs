namespace NexoHelperClass.Core
{
    /// <summary>
    /// Cecha towaru w Nexo: ID i nazwa
    /// </summary>
    public class subCecha
    {
        public subCecha(int id, string nazwa)
        {
            ID = id;
            Nazwa = nazwa;
        }
        public int ID { get; set; }
        public string Nazwa { get; set; }
    }

    /// <summary>
    /// Grupa towarów w Nexo: ID i nazwa
    /// </summary>
    public class subGrupa
    {
        public subGrupa(int id, string nazwa)
        {
            ID = id;
            Nazwa = nazwa;
        }
        public int ID { get; set; }
        public string Nazwa { get; set; }
    }

    /// <summary>
    /// Wartość pola własnego towaru: ID to numer pola (1-8), Nazwa to wartość.
    /// Dwie wartości o tym samym numerze i treści są równe, więc Distinct zostawia jedną.
    /// </summary>
    public class subPW
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }

        public override bool Equals(object obj)
        {
            subPW pw = obj as subPW;
            return pw != null && pw.ID == ID && pw.Nazwa == Nazwa;
        }
        public override int GetHashCode()
        {
            return ID.GetHashCode() ^ (Nazwa ?? "").GetHashCode();
        }
    }

    /// <summary>
    /// Poziom cenowy (cennik) w Nexo: ID i nazwa
    /// </summary>
    public class subNexoPoziomCenowy
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }
    }
}
