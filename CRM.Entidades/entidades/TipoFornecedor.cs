using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOFORNECEDOR")]
    public class TipoFornecedor : SyncEntity
    {
        [Key] [Column("IDTIPOFORNECEDOR")]
        public long IDTipoFornecedor { get; set; }
        [NotMapped]
        public long Codigo { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        public override string ToString() => Descricao;
    }
}
