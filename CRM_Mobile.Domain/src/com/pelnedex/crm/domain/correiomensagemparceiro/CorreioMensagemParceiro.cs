/*
 * Mapped link row assigning a message, by IdCorreioMensagem, to one partner, by IdParceiro.
 */
using SQLite;
namespace com.pelnedex.crm.domain.correiomensagemparceiro {
    public class CorreioMensagemParceiro {
        [PrimaryKey, Column("IDCORREIOMENSAGEMPARCEIRO")]
        public long idCorreioMensagemParceiro { get; set; }
        [Column("IDCORREIOMENSAGEM")]
        public long IdCorreioMensagem { get; set; }
        [Column("IDPARCEIRO")]
        public long IdParceiro { get; set; }
    }
}
