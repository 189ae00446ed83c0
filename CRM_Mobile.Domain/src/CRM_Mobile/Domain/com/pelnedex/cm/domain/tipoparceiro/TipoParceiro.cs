/*
 * Maps a TipoParceiro row with a code, a description and a decimal ativo flag, with no primary key
 * attribute. ToString shows descricao.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.tipoparceiro
{
    public class TipoParceiro
    {
        [SQLite.Column("IDTIPOPARCEIRO")]
        public long idTipoParceiro { get; set; }

        [SQLite.Column("CODIGO")]
        public int codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        [SQLite.Column("ATIVO")]
        public decimal ativo { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
