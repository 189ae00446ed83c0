using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DESPESALEIDOBEM")]
    public class DespesaLeiDoBem : SyncEntity
    {
        [Key] [Column("IDDESPESALEIDOBEM")]
        public long IDDespesaLeiDoBem { get; set; }
        [Column("IDDESPESAVIAGEM")]
        public long IDDespesaViagem { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDSERVICOATENDIMENTO")]
        public long IDServicoAtendimento { get; set; }
        [Column("PERCENTUAL")]
        public decimal Percentual { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
    }
}
