using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GRUPODECOMPRA")]
    public class GrupoDeCompra : SyncEntity
    {
        [Key] [Column("IDGRUPODECOMPRA")]
        public long IDGrupoDeCompra { get; set; }
        [NotMapped]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDTIPOGRUPODECOMPRA")]
        public long? IDTipoGrupoDeCompra { get; set; }
        public override string ToString() => Descricao;
    }
}
