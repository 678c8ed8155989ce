/*
 * Pairs a column mapping with import options as one profile.
 */
namespace i_ImpExl2nexo.ModelsStany
{
    public class ProfilClassStany
    {
        public PropertyClassStany UstawieniaMapowania { get; set; }
        public ParametryClassStany Parametry { get; set; }
    }
}
