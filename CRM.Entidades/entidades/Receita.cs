using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("RECEITA")]
    public class Receita : SyncEntity
    {
        [Key] [Column("IDRECEITA")]
        public long IDReceita { get; set; }
        [Column("AREAAREADEPRODUCAO")]
        public decimal? AreaAreaDeProducao { get; set; }
        [Column("ATIVIDADEECONOMICADESCRICAO")]
        public string AtividadeEconomicaDescricao { get; set; }
        [NotMapped]
        public string AtividadeEconomica_descricao { get; set; }
        [Column("CUSTOUNITARIOPRODUTIVIDADE")]
        public decimal? CustoUnitarioProdutividade { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATAATUALIZACAO")]
        public DateTime? DataAtualizacao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREADEPRODUCAO")]
        public long? IDUnidadeDeMedidaAreaDeProducao { get; set; }
        [Column("IDUNIDADEDEMEDIDAPRODUTIVIDADE")]
        public long? IDUnidadeDeMedidaProdutividade { get; set; }
        [Column("QUANTIDADEPRODUTIVIDADE")]
        public decimal? QuantidadeProdutividade { get; set; }
        [Column("VALORVENDAUNITARIOPRODUTIVIDADE")]
        public decimal? ValorVendaUnitarioProdutividade { get; set; }
        [Column("ANOFIMVIGENCIA")]
        public decimal anoFimVigencia { get; set; }
        [Column("ANOINICIOVIGENCIA")]
        public int anoInicioVigencia { get; set; }
        [NotMapped]
        public AtividadeEconomica atividadeEconomica { get; set; }
        [Column("CUSTO", TypeName = "NUMERIC")]
        public decimal? custo { get; set; }
        [Column("IDATIVIDADEECONOMICA")]
        public long idAtividadeEconomica { get; set; }
        [Column("VALOR", TypeName = "NUMERIC")]
        public decimal? valor { get; set; }
        /// <summary>Marked for removal when the partner is saved.</summary>
        [NotMapped]
        public bool Excluido { get; set; }
    }
}
