using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ATIVIDADEECONOMICA")]
    public class AtividadeEconomica : SyncEntity
    {
        [Key] [Column("IDATIVIDADEECONOMICA")]
        public long IDAtividadeEconomica { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public long Id => IDAtividadeEconomica;
        [Column("IDATIVIDADEECONOMICASUPERIOR")]
        public long? Idatividadeeconomicasuperior { get; set; }
        [Column("SOLICITARPROPRIEDADEPARALANCARRECEITA")]
        public int SolicitarPropriedadeParaLancarReceita { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
    }
}
