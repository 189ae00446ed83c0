using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LINHAPRODUTO")]
    public class LinhaProduto : SyncEntity
    {
        [Key] [Column("IDLINHAPRODUTO")]
        public long IDLinhaProduto { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public bool Checked { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        public override string ToString() => Descricao;
    }
}
