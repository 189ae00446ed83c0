/*
 * Plain id and name pair with no column mapping; ToString returns the name.
 */
namespace com.pelnedex.crm.domain.operadora
{
    public class Operadora
    {
        public long idOperadora { get; set; }
        public string nomeOperadora { get; set; }

        public override string ToString()
        {
            return nomeOperadora;
        }
    }
}
