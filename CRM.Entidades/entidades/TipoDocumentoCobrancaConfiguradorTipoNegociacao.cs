using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPODOCUMENTOCOBRANCACONFIGURADORTIPONEGOCIACAO")]
    public class TipoDocumentoCobrancaConfiguradorTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDTIPODOCUMENTOCOBRANCACONFIGURADORTIPONEGOCIACAO")]
        public long IDTipoDocumentoCobrancaConfiguradorTipoNegociacao { get; set; }
        [Column("IDAREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO")]
        public long? IDAreadeNegocioPVConfiguradorTipoNegociacao { get; set; }
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? IDTipoDocumentoCobranca { get; set; }
    }
}
