using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CLASSIFICACAOPARCEIRO")]
    public class ClassificacaoParceiro : SyncEntity
    {
        [Key] [Column("IDCLASSIFICACAOPARCEIRO")]
        public long IDClassificacaoParceiro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDITEMCLASSIFICACAOPARCEIRO")]
        public long? IDItemClassificacaoParceiro { get; set; }
        public override string ToString() => Descricao;
    }
}
