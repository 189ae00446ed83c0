/*
 * Maps one Receita row through sqlite-net for a partner, with optional economic activity and
 * property links, a validity span in years, and area and productivity figures each paired with a
 * unit-of-measure id. Besides the mapped columns it holds an AtividadeEconomica object and three
 * flags that carry no Column attribute.
 */
namespace com.pelnedex.crm.domain.receita
{
    public class Receita
    {
        /// <summary>
        /// Mapped but not marked as a primary key, and it defaults to 0.
        /// </summary>
        [SQLite.Column("IDRECEITA")]
        public long idReceita { get; set; }
        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }
        [SQLite.Column("VALOR")]
        public decimal? valor { get; set; }
        [SQLite.Column("CUSTO")]
        public decimal? custo { get; set; }
        [SQLite.Column("IDPARCEIRO")]
        public long idParceiro { get; set; }
        [SQLite.Column("IDATIVIDADEECONOMICA")]
        public long? idAtividadeEconomica { get; set; }
        /// <summary>
        /// The column name ATIVIDADEECONOMICA maps to a property named
        /// AtividadeEconomica_descricao, so queries must use the column name.
        /// </summary>
        [SQLite.Column("ATIVIDADEECONOMICA")]
        public string AtividadeEconomica_descricao { get; set; }
        [SQLite.Column("ANOINICIOVIGENCIA")]
        public int anoInicioVigencia { get; set; }
        [SQLite.Column("ANOFIMVIGENCIA")]
        public decimal anoFimVigencia { get; set; }
        [SQLite.Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [SQLite.Column("AREA_AREADEPRODUCAO")]
        public decimal? Area_AreaDeProducao { get; set; }
        [SQLite.Column("IDUNIDADEDEMEDIDA_AREADEPRODUCAO")]
        public long? IDUnidadeDeMedida_AreaDeProducao { get; set; }
        [SQLite.Column("QUANTIDADE_PRODUTIVIDADE")]
        public decimal? Quantidade_Produtividade { get; set; }
        [SQLite.Column("IDUNIDADEDEMEDIDA_PRODUTIVIDADE")]
        public long? IDUnidadeDeMedida_Produtividade { get; set; }
        [SQLite.Column("CUSTOUNITARIO_PRODUTIVIDADE")]
        public decimal? CustoUnitario_Produtividade { get; set; }
        [SQLite.Column("VALORVENDAUNITARIOPRODUTIVIDADE")]
        public decimal? ValorVendaUnitario_Produtividade { get; set; }      

        /// <summary>
        /// Holds the activity as an object next to idAtividadeEconomica and its description.
        /// Nothing here keeps the three in step.
        /// </summary>
        public atividadeeconomica.AtividadeEconomica atividadeEconomica { get; set; }

        /// <summary>
        /// novo, excluido and alterado have no Column attribute, and this class only stores their
        /// values.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
