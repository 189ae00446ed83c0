using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOITEM")]
    public class PVTabelaPrecoItem : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOITEM")]
        public long IDPVTabelaPrecoItem { get; set; }
        [Column("CUSTOUNITARIO")]
        public decimal CustoUnitario { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime DataHoraInicioVigencia { get; set; }
        [Column("DESCONTOMAXIMO")]
        public decimal? DescontoMaximo { get; set; }
        [Column("DESCONTOOFERTA")]
        public decimal DescontoOferta { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long IDPVTabelaPreco { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public PVTabelaPreco PVTabelaPrecoEntidade { get; set; }
        [Column("PERCENTUALDESCONTORENEGOCIA")]
        public decimal PercentualDescontoRenegocia { get; set; }
        [Column("PONTUALIDADEDESCONTO")]
        public decimal? PontualidadeDesconto { get; set; }
        [Column("PRODUTOENTIDADE")]
        public string ProdutoEntidade { get; set; }
    }
}
