using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DESPESASMARKETING")]
    public class DespesasMarketing : SyncEntity
    {
        [Key] [Column("IDDESPESASMARKETING")]
        public long IDDespesasMarketing { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDDESPESAMARKETING")]
        public long? IDDespesaMarketing { get; set; }

        public override string ToString() => Descricao;
    }
}
