using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM")]
    public class PedidoVendaCotaAreaNegocioUsuarioItem : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM")]
        public long IDPedidoVendaCotaAreaNegocioUsuarioItem { get; set; }
        [Column("COTALIBERADA")]
        public string Cotaliberada { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO")]
        public long? IDPedidoVendaCotaAreaNegocioUsuario { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
