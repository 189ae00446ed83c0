/*
 * A two-field holder whose ToString returns descricao, so a bound list shows that text, or null
 * when it is unset.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade
{
    public class VendaDiretaFabricaSeletor
    {
        public long idVendaDiretaFacricaSeletor { get; set; }
        public string descricao { get; set; }

        public override string ToString()
        {
            return this.descricao;
        }
    }
}
