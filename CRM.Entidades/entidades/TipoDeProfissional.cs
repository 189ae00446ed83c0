using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEPROFISSIONAL")]
    public class TipoDeProfissional : SyncEntity
    {
        [Key] [Column("IDTIPODEPROFISSIONAL")]
        public long IdTipoDeProfissional { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        public override string ToString() => Descricao;
    }
}
