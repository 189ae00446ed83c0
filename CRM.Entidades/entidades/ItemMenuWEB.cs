using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMMENUWEB")]
    public class ItemMenuWEB : SyncEntity
    {
        [Key] [Column("IDITEMMENUWEB")]
        public long IDItemMenuWeb { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("FUNCIONALIDADE")]
        public string Funcionalidade { get; set; }
        [Column("IDITEMMENUWEBSUPERIOR")]
        public long? Iditemmenuwebsuperior { get; set; }
        [Column("PAGE")]
        public string Page { get; set; }
        [Column("URL")]
        public string Url { get; set; }
    }
}
