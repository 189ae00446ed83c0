using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALFATURAMENTOANUAL")]
    public class PotencialFaturamentoAnual : SyncEntity
    {
        [Key] [Column("IDPOTENCIALFATURAMENTOANUAL")]
        public long IDPotencialFaturamentoAnual { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
    }
}
