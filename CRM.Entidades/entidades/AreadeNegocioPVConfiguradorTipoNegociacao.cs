using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO")]
    public class AreadeNegocioPVConfiguradorTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDAREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO")]
        public long IDAreadeNegocioPVConfiguradorTipoNegociacao { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long IDAreadeNegocio { get; set; }
        [Column("IDPVCONFIGURADORTIPONEGOCIACAO")]
        public long? IDPVConfiguradorTipoNegociacao { get; set; }
        [NotMapped]
        public List<Tipodocumentocobranca> ListaTipoDocumentoCobranca { get; set; }
        [Column("OBRIGATORIOASSINATURAPEDIDO")]
        public ObrigatorioAssinaturaPedidoEnum ObrigatorioAssinaturaPedido { get; set; }
    }
}
