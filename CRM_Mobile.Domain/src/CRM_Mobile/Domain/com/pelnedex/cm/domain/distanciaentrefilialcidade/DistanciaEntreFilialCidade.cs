/*
 * A plain holder, without sqlite-net attributes, pairing IdFilial with idCidade and a decimal
 * Distancia, plus both descriptions as text.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.distanciaentrefilialcidade
{
    public class DistanciaEntreFilialCidade
    {
        public long IdDistanciaFilialCidade { get; set; }
        public long IdFilial { get; set; }
        public long idCidade { get; set; }
        public decimal Distancia { get; set; }
        public string CidadeDescricao { get; set; }
        public string FilialDescricao { get; set; }
    }
}
