using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SISTEMAPRODUCAO")]
    public class SistemaProducao : SyncEntity
    {
        [Key] [Column("IDSISTEMAPRODUCAO")]
        public long IdSistemaProducao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        public override string ToString() => Descricao;
    }
}
