using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SERVICOPRODUTO")]
    public class ServicoProduto : SyncEntity
    {
        [Key] [Column("IDSERVICOPRODUTO")]
        public long IDServicoProduto { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
    }
}
