/*
 * Describes one order line as a flat record that the SQLite library maps column by column.
 * Product, quantity, unit prices, discount and commission percentages, delivery, harvest, price
 * table, agent, freight and billing details sit side by side, often as an id next to its display
 * text. Nullable types mark values that may be absent, and several ids start at -1. The only
 * derived value is valorItemUnitario, which falls back to the freight plus the net unit price
 * until a value is set. Clone returns a copy whose later edits never reach the original.
 */
using System;
using SQLite;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.domain.pedido
{
   public class ItemPedido : ICloneable
   {
      /// <summary>
      /// A new instance starts with -1 here rather than 0; idPedido, idProduto and idFilialEntrega
      /// use the same default, while other ids such as idSafra or idAgente use null for "none".
      /// </summary>
      [Column("IDITEMPEDIDO")]            public long idItemPedido { get; set; } = -1;
      [Column("IDPEDIDO")]                public long idPedido { get; set; } = -1;
      [Column("IDPRODUTO")]               public long idProduto { get; set; } = -1; 
      [Column("CODIGO_PRODUTO")]          public string codigo_produto { get; set; }
      [Column("PRODUTO")]                 public string produto { get; set; }
      [Column("INDUSTRIALIZADO")]         public bool industrializado { get; set; }
      [Column("SIGLA")]                   public string sigla { get; set; }
      [Column("QUANTIDADE")]              public decimal quantidade { get; set; }
      [Column("VALORLIQUIDOUNITARIO")]    public decimal valorLiquidoUnitario { get; set; }
      /// <summary>
      /// Kept apart from valorLiquidoUnitario; nothing in this class links the two, and only
      /// valorLiquidoUnitario feeds valorItemUnitario and ToString.
      /// </summary>
      [Column("VALORLIQUIDOUNITARIOVENDEDOR")]
      public decimal valorLiquidoUnitarioVendedor { get; set; }
      /// <summary>
      /// The delivery is held three ways: full date, month and year as text, and a fortnight
      /// number; nothing in this class keeps them in step.
      /// </summary>
      [Column("DATAENTREGA")]             public DateTime? dataEntrega { get; set; }
      [Column("DATAENTREGAMESANO")]       public string dataEntregaMesAno { get; set; }
      [Column("QUINZENA")]                public int? quinzena { get; set; }
      [Column("DATAINICIO")]              public DateTime? dataInicio { get; set; }
      [Column("DATACADASTRO")]            public DateTime dataCadastro { get; set; }
      [Column("OBSERVACAO")]              public string observacao { get; set; }
      [Column("VALORDESCONTO")]           public decimal valorDesconto { get; set; }

      [Column("PERCENTUALDESCONTO")]      public decimal percentualDesconto { get; set; }

      /// <summary>
      /// The supplier, additional and punctuality discount percentages are stored separately, and
      /// no combined percentage or total is worked out here.
      /// </summary>
      [Column("PERCENTUALDESCONTOFORNECEDOR")]
      public decimal percentualDescontoFornecedor { get; set; }
      [Column("PERCENTUALDESCONTOADICIONAL")]
      public decimal percentualDescontoAdicional { get; set; }
      [Column("PERCENTUALDESCONTOPONTUALIDADE")]
      public decimal percentualDescontoPontualidade { get; set; }

      [Column("VALORCOMISSAO")]           public decimal valorComissao { get; set; }
      [Column("PERCENTUALCOMISSAO")]      public decimal percentualComissao { get; set; }
      [Column("PERCENTUALFINANCIAMENTO")]      public decimal percentualFinanciamento { get; set; }
      [Column("PERCENTUALTROCA")]      public decimal percentualTroca { get; set; }

      [Column("FILIALENTREGA")]           public string filialEntrega { get; set; }
      [Column("IDFILIALENTREGA")]         public long idFilialEntrega { get; set; } = -1;
      /// <summary>
      /// Unlike idFilialEntrega, a missing harvest is null rather than -1.
      /// </summary>
      [Column("IDSAFRA")]                 public long? idSafra { get; set; }
      [Column("SAFRA")]                   public string safra { get; set; }
      [Column("ORIGEM")]                  public string origem { get; set; }
      /// <summary>
      /// Null rather than zero when no shipped quantity or volume is stored.
      /// </summary>
      [Column("QUANTIDADEEXPEDIDA")]      public decimal? quantidadeExpedida { get; set; }
      [Column("VOLUMEEXPEDIDO")]          public decimal? volumeExpedido { get; set; }
      [Column("TOTALSEMDESCONTO")]        public decimal totalSemDesconto { get; set; }
      [Column("TOTAL")]                   public decimal total { get; set; }
      [Column("PESO")]                    public decimal peso { get; set; }
      [Column("VOLUME")]                  public decimal? volume { get; set; }
      [Column("DESCONTOMAXIMO")]          public decimal? descontoMaximo{ get; set; }
      [Column("IDTABELADEPRECO")]         public long? idTabelaDePreco { get; set; }
      /// <summary>
      /// The display name of the price table is stored beside its id, like the other id and name
      /// pairs here.
      /// </summary>
      [Column("TABELADEPRECO")]           public string tabelaDePreco { get; set; }
      [Column("IDITEMTABELADEPRECO")]     public long? idItemTabelaDePreco { get; set; }
      [Column("ITEMTABELADEPRECO")]       public string itemTabelaDePreco { get; set; }
      [Column("VALORITEMTABELAPRECO")]    public decimal? valorItemTabelaPreco { get; set; }// VALORITEMTABELAPRECO 
      [Column("VALORPREMIACAOITEMTABELADEPRECO")]
      public decimal? valorPremiacaoItemTabelaDePreco { get; set; }
      [Column("PERCENTUALPREMIACAOITEMTABELADEPRECO")]
      public decimal? percentualPremiacaoItemTabelaDePreco { get; set; }
      [Column("VALORPREMIACAO")]          public decimal? valorPremiacao { get; set; }
      [Column("PERCENTUALPREMIACAO")]     public decimal? percentualPremiacao { get; set; }
      [Column("IDAGENTE")]                public long? idAgente { get; set; }
      [Column("AGENTE")]                  public string agente { get; set; }

      [Column("VALORCOMISSAOAGENTE")]     public decimal? valorComissaoAgente { get; set; } //VALORCOMISSAOAGENTE

      [Column("QUANTIDADEFRACAO")]        public decimal? quantidadeFracao { get; set; }
      [Column("QUANTIDADEAPRESENTACAO")]  public decimal? quantidadeApresentacao { get; set; }
      /// <summary>
      /// Stored as a plain int; PedidoFrete casts the same kind of value to DCTipoFrete to get its
      /// description.
      /// </summary>
      [Column("TIPOFRETE")]               public int TipoFrete { get; set; }
      /// <summary>
      /// Carries no Column attribute, unlike the stored fields around it.
      /// </summary>
      public bool novo { get; set; }


      [Column("VALORFRETEUNITARIO")]      public decimal valorFreteUnitario { get; set; }
      /// <summary>
      /// Null means no value was ever assigned, and the getter then computes one.
      /// </summary>
      decimal? _valorItemUnitario;
      /// <summary>
      /// With valorFreteUnitario 2.50 and valorLiquidoUnitario 10.00 and nothing assigned, this
      /// reads 12.50. Once any value is assigned, 0 included, that value is returned, and later
      /// changes to freight or net price no longer show. The setter takes a non-nullable decimal,
      /// so the fallback sum cannot be brought back through it.
      /// </summary>
      [Column("VALORITEMUNITARIO")]       public decimal valorItemUnitario
      {
         get
         {
            return _valorItemUnitario ?? (valorFreteUnitario + valorLiquidoUnitario);
         }
         set { _valorItemUnitario = value; }
      }
      /// <summary>
      /// Stored as int, while financiado and troca below are bool.
      /// </summary>
      [Column("SOMENTELEITURA")]          public int somenteLeitura { get; set; }
      [Column("PRECOBASEREPROCESSADO")]   public int precoBaseReprocessado { get; set; }
      [Column("FINANCIADO")]              public bool financiado { get; set; }
      [Column("TROCA")]                   public bool troca { get; set; }
      [Column("IDFILIALORIGEM")]          public long? idFilialOrigem { get; set; }
      [Column("FILIALORIGEM")]            public string filialOrigem { get; set; }
      /// <summary>
      /// Neither of these ids carries a Column attribute.
      /// </summary>
      public long? idBancoCooperativa { get; set; }
      public long? idModalidadeFinanciamento { get; set; }
      [Column("EMBALAGEM")]               public string embalagem { get; set; }
      /// <summary>
      /// This rate is a double while the money fields are decimal, so arithmetic mixing them needs
      /// an explicit conversion.
      /// </summary>
      [Column("TAXAPOSTERGACAOANTECIPACAO")] public double taxaPostergacaoAntecipacao { get; set; }//TAXAPOSTERGACAO/ANTECIPACAO
      [Column("VALORPOSTERGACAOANTECIPACAO")]public decimal valorPostergacaoAntecipacao { get; set; }// VALORPOSTERGACAO/ANTECIPACAO
      [Column("VALORDESCONTOUNITARIO")]      public decimal valorDescontoUnitario { get; set; }// VALORDESCONTOUNITARIO
      [Column("VALORACRESCIMO")]             public decimal valorAcrescimo { get; set; }// VALORACRESCIMO
      [Column("DISTANCIAFRETE")]             public decimal? DistanciaFrete { get; set; }
      
      /// <summary>
      /// These three have no Column attribute and sit outside the mapped columns listed around
      /// them.
      /// </summary>
      public bool check { get; set; }
      public string Sigla_Comercial_SimulacaoTroca { get; set; }
      public long idCampanhaTroca { get; set; }

      #region SQLITE
      /// <summary>
      /// Billing, order-type, professional and payment details for the line, all nullable or text.
      /// </summary>
      [Column("TIPODEORDEM")]             public int? TipoDeOrdem { get; set; }
      [Column("IDEMBALAGEM")]             public long? IDEmbalagem { get; set; }
      [Column("IDTIPODOCUMENTOCOBRANCA")] public long? IDTipoDocumentoCobranca { get; set; }
      [Column("TIPODEENTREGA")]           public int? TipoDeEntrega { get; set; }
      [Column("CONTATO")]                 public string Contato { get; set; }
      [Column("ROTEIRO")]                 public string Roteiro { get; set; }
      [Column("IDTIPODEVENDA")]           public long? IDTipoDeVenda { get; set; }
      [Column("DESCRICAOTIPODEVENDA")]    public string DescricaoTipoDeVenda { get; set; }
      [Column("DATAPREVISAOENTREGA")]     public DateTime? DataPrevisaoEntrega { get; set; }
      [Column("IDTIPODEORDEM")]           public long? IDTipoDeOrdem { get; set; }
      [Column("DESCRICAOTIPODEORDEM")]    public string DescricaoTipoDeOrdem { get; set; }
      [Column("IDTIPODEPROFISSIONAL")]    public long? IDTipoDeProfissional { get; set; }
      [Column("DESCRICAOTIPODEPROFISSIONAL")]public string DescricaoTipoDeProfissional { get; set; }
      [Column("NUMERODOPROJETO")]         public string NumeroDoProjeto { get; set; }
      [Column("NOMEDOPROFISSIONAL")]      public string NomeDoProfissional { get; set; }
      [Column("IDTIPODEPAGAMENTO")]       public long? IDTipoDePagamento { get; set; }
      [Column("DESCRICAOTIPODEPAGAMENTO")]public string DescricaoTipoDePagamento { get; set; }
      [Column("RECEITUARIOAGRONOMICO")]   public string ReceituarioAgronomico { get; set; }
      #endregion

      public ItemPedido()
      {
      }
      public override string ToString()
      {
         // Shows the registration date as day/month/year and valorLiquidoUnitario with three
         // decimals and the current culture's separators; for 12.5 in an invariant culture the
         // value part is 12.500. Freight is not included, since valorItemUnitario is not used.
         return string.Format("Data:{0:dd/MM/yyyy}\nValor:{1:N3}", this.dataCadastro, this.valorLiquidoUnitario);
      }
      /// <summary>
      /// MemberwiseClone copies every field, including _valorItemUnitario, so a clone keeps whether
      /// its unit value was overridden. All fields are value types or strings, so changing the
      /// clone never changes the original. Callers must cast the returned object back to
      /// ItemPedido.
      /// </summary>
      public object Clone()
      {
         return this.MemberwiseClone();
      }
   }
}
