using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPRIEDADEROTA")]
    public class Propriedaderota : SyncEntity
    {
        [Key] [Column("IDPROPRIEDADEROTA")]
        public long IDPropriedaderota { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
    }
}
