using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOINDEFERIMENTOCREDITO")]
    public class TipoIndeferimentoCredito : SyncEntity
    {
        [Key] [Column("IDTIPOINDEFERIMENTOCREDITO")]
        public long IdTipoIndeferimentoCredito { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("INDEFERIDOVIABANCO")]
        public bool IndeferidoViaBanco { get; set; }
    }
}
