/*
 * Defines the sqlite-net row shapes around a SimulacaoTroca. SimulacaoTroca is the header row with
 * partner, location, campaign, totals and status flags. ItemSimulacaoTroca holds its product lines
 * and points back to it through IDSIMULACAOTROCA. ItemSimulacaoTrocaPedidoVenda carries per-item
 * order data: quantity, delivery date, discount, commission and price-table item.
 * RelatorioItensSimulacaoTroca is a flat report row that joins item, simulation, partner, location
 * and campaign columns. The classes hold no logic. Nullable members let missing values load as
 * null instead of zero.
 */
using System;

using SQLite;

namespace com.pelnedex.crm.domain.simulacaotroca
{
    /// <summary>
    /// One product line of a simulation, keyed by IDITEMSIMULACAOTROCA, with dose, area, number of
    /// applications, quantities and base and commercial totals.
    /// </summary>
    public class ItemSimulacaoTroca
    {
        /// <summary>
        /// Starts at -1 rather than 0. With PrimaryKey but no AutoIncrement, sqlite-net writes the
        /// value as given, so each new item needs a distinct id set before insert, or two unset
        /// items would both be stored as -1.
        /// </summary>
        [Column("IDITEMSIMULACAOTROCA"), PrimaryKey]
        public long IDItemSimulacaoTroca { get; set; } = -1;

        /// <summary>
        /// Also starts at -1 until the item is tied to its SimulacaoTroca header.
        /// </summary>
        [Column("IDSIMULACAOTROCA")]
        public long IDSimulacaoTroca { get; set; } = -1;

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("PRODUTO_DESCRICAO")]
        public String Produto_Descricao { get; set; }

        [Column("PRODUTO_CHAVEERP")]
        public String Produto_ChaveERP { get; set; }

        /// <summary>
        /// Nullable here, while the header's Area is a plain decimal, so item rows may lack an area
        /// that the header always has.
        /// </summary>
        [Column("AREA")]
        public decimal? Area { get; set; }

        [Column("DOSE")]
        public decimal Dose { get; set; }

        [Column("NUMEROAPLICACAO")]
        public int NumeroAplicacao { get; set; }

        /// <summary>
        /// The calculated quantity and the entered quantity are kept in separate nullable columns,
        /// so either can be absent without affecting the other.
        /// </summary>
        [Column("QUANTIDADECALCULADA")]
        public decimal? QuantidadeCalculada { get; set; }

        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [Column("VALOR")]
        public Decimal Valor { get; set; }

        [Column("TOTALBASE")]
        public decimal? TotalBase { get; set; }

        [Column("SIGLA_BASE")]
        public String Sigla_Base { get; set; }

        [Column("TOTALCOMERCIAL")]
        public decimal? TotalComercial { get; set; }

        [Column("SIGLA_COMERCIAL")]
        public String Sigla_Comercial { get; set; }

        [Column("IDCAMPANHATROCA")]
        public long IDCampanhaTroca { get; set; }

        [Column("CAMPANHATROCA_DESCRICAO")]
        public String CampanhaTroca_Descricao { get; set; }

        /// <summary>
        /// The property name differs from its column ALTERADOSE, so raw SQL must use the column
        /// name and not AlteraDose.
        /// </summary>
        [Column("ALTERADOSE")]
        public Boolean AlteraDose { get; set; }

        [Column("SIGLA_VENDA")]
        public String Sigla_Venda { get; set; }

        [Column("VALORUNITARIOPRODUTO")]
        public decimal? ValorUnitarioProduto { get; set; }

        [Column("UNIDADEMEDIDAQUANTIDADE")]
        public string UnidadeMedidaQuantidade { get; set; }
        /// <summary>
        /// Both values for a later payment date are nullable and stay null when no such values are
        /// stored.
        /// </summary>
        [Column("VALORPRODUTOPOSTERGACAO")]
        public decimal? ValorProdutoPostergacao { get; set; }
        [Column("VALORTOTALPOSTERGACAO")]
        public decimal? ValorTotalPostergacao { get; set; }
    }

    /// <summary>
    /// Has no PrimaryKey attribute, so sqlite-net can query and insert these rows but cannot update
    /// or delete them by object.
    /// </summary>
    public class ItemSimulacaoTrocaPedidoVenda
    {
        [Column("IDITEMSIMULACAOTROCA")]
        public long IDITEMSIMULACAOTROCA { get; set; }

        [Column("QUANTIDADE")]
        public decimal QUANTIDADE { get; set; }

        /// <summary>
        /// Non-nullable, so an instance that is never filled holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        [Column("DATAENTREGA")]
        public DateTime DATAENTREGA { get; set; }

        [Column("OBSERVACAO")]
        public String OBSERVACAO { get; set; }

        [Column("IDPRODUTO")]
        public long IDPRODUTO { get; set; }

        /// <summary>
        /// Discount and commission are each stored both as an amount and as a percentage. All four
        /// are nullable and independent of one another.
        /// </summary>
        [Column("VALORDESCONTO")]
        public decimal? VALORDESCONTO { get; set; }

        [Column("PERCENTUALDESCONTO")]
        public decimal? PERCENTUALDESCONTO { get; set; }

        [Column("VALORCOMISSAO")]
        public decimal? VALORCOMISSAO { get; set; }

        [Column("PERCENTUALCOMISSAO")]
        public decimal? PERCENTUALCOMISSAO { get; set; }

        [Column("IDFILIALENTREGA")]
        public long IDFILIALENTREGA { get; set; }

        /// <summary>
        /// The only nullable id in this class; every other id defaults to 0 when unset.
        /// </summary>
        [Column("IDSAFRA")]
        public long? IDSAFRA { get; set; }

        [Column("IDITEMTABELADEPRECO")]
        public long IDITEMTABELADEPRECO { get; set; }

        [Column("VALORITEMTABELADEPRECO")]
        public decimal VALORITEMTABELADEPRECO { get; set; }

    }

    /// <summary>
    /// Header of a simulation, keyed by IDSIMULACAOTROCA, which ItemSimulacaoTroca rows reference.
    /// </summary>
    public class SimulacaoTroca
    {
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }

        [Column("IDLOCAL")]
        public long IDLocal { get; set; }

        [Column("LOCAL_DESCRICAO")]
        public String Local_Descricao { get; set; }

        [Column("SILO_DESCRICAO")]
        public String Descricao_Silo { get; set; }

        [Column("IDSILO")]
        public long? IDSilo { get; set; }

        /// <summary>
        /// The column name is lower case. SQLite treats column names case-insensitively, so it
        /// still matches an upper-case IDSILOCAMPANHATROCA.
        /// </summary>
        [Column("idsilocampanhatroca")]
        public long? IDSiloCampanhaTroca { get; set; }

        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [Column("PARCEIRO_NOME")]
        public String Parceiro_Nome { get; set; }

        [Column("IDCAMPANHATROCA")]
        public long IDCampanhaTroca { get; set; }

        [Column("CAMPANHATROCA_DESCRICAO")]
        public String CampanhaTroca_Descricao { get; set; }

        [Column("IDPRODUTOTROCA")]
        public long IDProdutoTroca { get; set; }

        [Column("PRODUTO_DESCRICAO")]
        public String Produto_Descricao { get; set; }

        [Column("ANO")]
        public int Ano { get; set; }

        [Column("MOEDA")]
        public String Moeda { get; set; }

        /// <summary>
        /// Stored with the header together with the rounding flag below. Nothing in this class
        /// applies them to Valor or Quantidade.
        /// </summary>
        [Column("CASASDECIMAIS")]
        public int CasasDecimais { get; set; }

        [Column("AREA")]
        public decimal Area { get; set; }

        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }

        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }

        [Column("DATAULTIMAMANUTENCAO")]
        public DateTime? DataUltimaManutencao { get; set; }

        [Column("DATAHORAENCERRAMENTO")]
        public DateTime? DataHoraEncerramento { get; set; }

        [Column("DATAHORAINTEGRADO")]
        public DateTime? DataHoraIntegrado { get; set; }

        /// <summary>
        /// An integer status kept alongside the separate Finalizada, Integrada, Cancelada and
        /// Vencida flags. Those flags map to the columns FINALIZADO, INTEGRADO, CANCELADO and
        /// VENCIDO.
        /// </summary>
        [Column("STATUS")]
        public int Status { get; set; }

        [Column("VALOR")]
        public decimal? Valor { get; set; }

        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [Column("SIGLA_BASE")]
        public String Sigla_Base { get; set; }

        [Column("SIGLA_COMERCIAL")]
        public String Sigla_Comercial { get; set; }


        [Column("VALORCOMERCIAL")]
        public decimal? ValorComercial { get; set; }

        [Column("IDPEDIDO")]
        public long? IDPedido { get; set; }

        [Column("FINALIZADO")]
        public Boolean Finalizada { get; set; }

        [Column("INTEGRADO")]
        public Boolean Integrada { get; set; }

        [Column("CANCELADO")]
        public Boolean Cancelada { get; set; }

        [Column("VENCIDO")]
        public Boolean Vencida { get; set; }

        [Column("OBSERVACAO")]
        public String Observacao { get; set; }

        [Column("QUANTIDADEPRODUTOS")]
        public decimal? QuantidadeProdutos { get; set; }

        [Column("QUANTIDADEMINIMAPRODUTOS")]
        public decimal? QuantidadeMinimaProdutos { get; set; }

        [Column("UNIDADEMEDIDAQUANTIDADE")]
        public string UnidadeMedidaQuantidade { get; set; }

        [Column("EXIBIRUNIDADEMEDIDACOMERCIAL")]
        public Boolean exibirUnidadeMedidaComercial { get; set; }

        [Column("ARREDONDARQUANTIDADEETOTAL")]
        public Boolean arredondarQuantidadeEtotal { get; set; }
 
        /// <summary>
        /// User and time of a reopening are both nullable and stay null for a simulation that was
        /// never reopened.
        /// </summary>
        [Column("IDUSUARIOREABERTURA")]
        public long? IDUsuarioReabertura { get; set; }
        [Column("DATAHORAREABERTURA")]
        public DateTime? DataHoraReabertura { get; set; }

        [Column("CODIGOBARTER")]
        public string CodigoBarter { get; set; }

        /// <summary>
        /// Same -1 default as the item key. Without AutoIncrement, the id must be set before
        /// insert.
        /// </summary>
        [PrimaryKey, Column("IDSIMULACAOTROCA")]
        public long IDSimulacaoTroca { get; set; } = -1;

        /// <summary>
        /// Static, so a single value is shared by every SimulacaoTroca instance. sqlite-net maps
        /// only instance properties, so it is not a column.
        /// </summary>
        public static global::CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca.Silo Silo { get; set; }
        
    }

    /// <summary>
    /// Read shape for an item report, with no PrimaryKey. Every amount is a non-nullable decimal,
    /// unlike the nullable ones on ItemSimulacaoTroca, and NumeroAplicacao is decimal here but int
    /// on the item.
    /// </summary>
    public class RelatorioItensSimulacaoTroca
    {

        [Column("EMPRESA")]
        public string Empresa { get; set; }

        [Column("FILIAL")]
        public string Filial { get; set; }

        /// <summary>
        /// The property name spelling differs from IDItemSimulacaoTroca on the other classes, so
        /// code must use this exact name.
        /// </summary>
        [Column("IDITEMSIMULACAOTROCA")]
        public long IDItemSImulacaoTroca { get; set; }

        [Column("IDSIMULACAOTROCA")]
        public long IDSimulacaoTroca { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("PRODUTO")]
        public string Produto { get; set; }

        [Column("QUANTIDADEAPRESENTACAOPRODUTO")]
        public decimal QuantidadeApresentacaoProduto { get; set; }

        [Column("DOSE")]
        public decimal Dose { get; set; }

        [Column("AREA")]
        public decimal Area { get; set; }

        [Column("NUMEROAPLICACAO")]
        public decimal NumeroAplicacao { get; set; }

        [Column("QUANTIDADECALCULADA")]
        public decimal QuantidadeCalculada { get; set; }

        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }

        [Column("VALOR")]
        public decimal Valor { get; set; }

        [Column("TOTALBASE")]
        public decimal TotalBase { get; set; }

        [Column("TOTALCOMERCIAL")]
        public decimal TotalComercial { get; set; }

        [Column("VALORUNITARIOPRODUTO")]
        public decimal ValorUnitarioProduto { get; set; }

        [Column("IDLOCAL")]
        public long IDLocal { get; set; }

        [Column("LOCAL")]
        public string Local { get; set; }

        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        /// <summary>
        /// Mapped from IDCAMPANHATROCA under the shorter property name IDCampanha.
        /// </summary>
        [Column("IDCAMPANHATROCA")]
        public long IDCampanha { get; set; }

        [Column("CAMPANHA")]
        public string Campanha { get; set; }
    }
}
