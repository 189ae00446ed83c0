/*
 * Plain status entry with id and description; ToString returns the description.
 */
namespace com.pelnedex.crm.domain.statussolicitacao
{
    public class StatusSolicitacao
    {
        public long IDStatusSolicitacao { get; set; }
        public string Descricao { get; set; }


        public override string ToString()
        {
            return Descricao;
        }
    }
}
