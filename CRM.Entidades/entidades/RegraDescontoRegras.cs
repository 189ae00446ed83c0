using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRADESCONTOREGRAS")]
    public class RegraDescontoRegras : SyncEntity
    {
        [Key] [Column("IDREGRADESCONTOREGRAS")]
        public long IDRegraDescontoRegras { get; set; }
        [Column("ACRESCIMONAOSOCIO")]
        public string AcrescimoNaoSocio { get; set; }
        [Column("ACRESCIMOSOCIO")]
        public string AcrescimoSocio { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCONTONAOSOCIO")]
        public decimal? DescontoNaoSocio { get; set; }
        [Column("DESCONTOSOCIO")]
        public decimal? DescontoSocio { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDFABRICANTE")]
        public long? IDFabricante { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPVCONDICAOPAGAMENTO")]
        public long? IDPVCondicaoPagamento { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDREGRADESCONTO")]
        public long? IDRegraDesconto { get; set; }
        [Column("ID")]
        public long? Id { get; set; }
        [Column("IDPVCONDICAOPAGAMENTOVINCULO")]
        public long? Idpvcondicaopagamentovinculo { get; set; }
    }
}
