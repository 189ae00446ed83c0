using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMCLASSIFICACAOPARCEIRO")]
    public class ItemClassificacaoParceiro : SyncEntity
    {
        [Key] [Column("IDITEMCLASSIFICACAOPARCEIRO")]
        public long IDItemClassificacaoParceiro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        public override string ToString() => Descricao;
    }
}
