using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GRUPODECOMPRAPARCEIRO")]
    public class GrupoDeCompraParceiro : SyncEntity
    {
        [Key] [Column("IDGRUPODECOMPRAPARCEIRO")]
        public long IDGrupoDeCompraParceiro { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDGRUPODECOMPRA")]
        public long? IDGrupoDeCompra { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
    }
}
