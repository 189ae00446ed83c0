using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEPAGAMENTO")]
    public class TipoDePagamento : SyncEntity
    {
        [Key] [Column("IDTIPODEPAGAMENTO")]
        public long IdTipoDePagamento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        public override string ToString() => Descricao;
    }
}
