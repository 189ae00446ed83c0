using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPATIPONEGOCIACAO")]
    public class RegraEtapaTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDREGRAETAPATIPONEGOCIACAO")]
        public long IDRegraEtapaTipoNegociacao { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [Column("TN")]
        public string Tn { get; set; }
    }
}
