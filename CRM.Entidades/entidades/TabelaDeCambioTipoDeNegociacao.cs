using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELADECAMBIOTIPODENEGOCIACAO")]
    public class TabelaDeCambioTipoDeNegociacao : SyncEntity
    {
        [Key] [Column("IDTABELADECAMBIOTIPODENEGOCIACAO")]
        public long IDTabelaDeCambioTipoDeNegociacao { get; set; }
        [Column("IDTABELADECAMBIO")]
        public long? IDTabelaDeCambio { get; set; }
        [Column("IDPVTIPODENEGOCIACAO")]
        public long? IDPVTipoDeNegociacao { get; set; }
    }
}
