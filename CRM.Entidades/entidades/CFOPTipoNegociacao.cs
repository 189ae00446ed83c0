using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CFOPTIPONEGOCIACAO")]
    public class CFOPTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDCFOPTIPONEGOCIACAO")]
        public long IDCFOPTipoNegociacao { get; set; }
        [Column("IDTIPONEGOCIACAO")]
        public long? IDTipoNegociacao { get; set; }
    }
}
