/*
 * Holds freight data for an order. PedidoFrete is the SQLite row; PedidoFreteAgrupado repeats most
 * of its fields without column mapping, makes IDProduto nullable, drops the row id, the product
 * name and the novo and alterado flags, and adds a whole FaixaPrecoFrete object. PedidoFrete
 * starts its delivery date at today's date from Contexto.Instance and gives the freight type's
 * description by casting its stored int to DCTipoFrete.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.utils.enuns;
using SQLite;
using System;
namespace com.pelnedex.crm.domain.pedido
{
   public class PedidoFrete
   {
      /// <summary>
      /// -1 rather than 0 on a new instance.
      /// </summary>
      [Column("IDPEDIDOFRETE")] public long IDPedidoFrete { get; set; } = -1;
      [Column("IDPEDIDO")] public long IDPedido { get; set; }
      [Column("IDFILIAL")] public long? IDFilial { get; set; }
      [Column("FILIAL")] public string Filial { get; set; }
      /// <summary>
      /// The initializer runs whenever an instance is constructed, so Contexto.Instance must be
      /// usable at that point; .Date drops the time of day. Any later assignment, null included,
      /// replaces it.
      /// </summary>
      [Column("DATAENTREGA")] public DateTime? DataEntrega { get; set; } = Contexto.Instance.DataHoraAtual.Date;
      [Column("TIPOFRETE")] public int TipoFrete { get; set; }
      /// <summary>
      /// Read-only and unmapped, it is worked out on each read from TipoFrete. The cast to
      /// DCTipoFrete does not check the number, so any int passes into ToDescription.
      /// </summary>
      public string TipoFrete_Descricao
      {
         get
         {
            return ((DCTipoFrete )TipoFrete).ToDescription();
         }
      }
      /// <summary>
      /// The entered value and the calculated value are kept side by side, both nullable, and
      /// neither is derived from the other here.
      /// </summary>
      [Column("VALOR")] public decimal? Valor { get; set; }
      [Column("VALORCALCULADO")] public decimal? ValorCalculado { get; set; }
      [Column("IDLOCALENTREGA")] public long? IDLocalEntrega { get; set; }
      [Column("LOCALENTREGA")] public string LocalEntrega { get; set; }
      [Column("IDVINCULOLOCALFILIAL")] public long? IDVinculoLocalFilial { get; set; }
      /// <summary>
      /// Two distances are stored: one taken from the local-to-branch link, and one for the freight
      /// itself; nothing here chooses between them.
      /// </summary>
      [Column("DISTANCIA_VINCULOLOCALFILIAL")] public decimal? Distancia_VinculoLocalFilial { get; set; }
      [Column("DISTANCIA")] public decimal? Distancia { get; set; }
      [Column("IDTABELAPRECOFRETE")] public long? IDTabelaPrecoFrete { get; set; }
      [Column("TABELAPRECOFRETE")] public string TabelaPrecoFrete { get; set; }
      /// <summary>
      /// The freight type recorded on the price table is kept apart from TipoFrete on the row
      /// itself.
      /// </summary>
      [Column("TIPOFRETE_TABELAPRECOFRETE")] public int? TipoFrete_TabelaPrecoFrete { get; set; }
      [Column("IDFAIXAPRECOFRETE")] public long? IDFaixaPrecoFrete { get; set; }
      [Column("VALOR_FAIXAPRECOFRETE")] public decimal? Valor_FaixaPrecoFrete { get; set; }
      [Column("IDPRODUTO")] public long IDProduto { get; set; }
      [Column("PRODUTO")] public string Produto { get; set; }
      [Column("PESO")] public decimal Peso { get; set; }
      [Column("VOLUME")] public decimal? Volume { get; set; }
      [Column("INDUSTRIALIZADO")] public bool Industrializado { get; set; }
      [Column("VALORITEM")] public decimal? ValorItem { get; set; }
      [Column("IDAGRUPAMENTO")] public long IDAgrupamento { get; set; }
      [Column("AGRUPAMENTO")] public string Agrupamento { get; set; }
      [Column("NOVO")] public bool novo { get; set; }
      [Column("ALTERADO")] public bool alterado { get; set; }
      public PedidoFrete()
      {
      }
   }

   /// <summary>
   /// An unmapped mirror of PedidoFrete for grouped freight, with a nullable product id and the
   /// price band held as an object.
   /// </summary>
   public class PedidoFreteAgrupado
   {
      public long IDPedido { get; set; }
      public long? IDProduto { get; set; }
      public long? IDFilial { get; set; }
      public string Filial { get; set; }
      public DateTime? DataEntrega { get; set; }
      public int TipoFrete { get; set; }
      public decimal? Valor { get; set; }
      public decimal? ValorCalculado { get; set; }
      public long? IDLocalEntrega { get; set; }
      public string LocalEntrega { get; set; }
      public long? IDVinculoLocalFilial { get; set; }
      public decimal? Distancia_VinculoLocalFilial { get; set; }
      public decimal? Distancia { get; set; }
      public long? IDTabelaPrecoFrete { get; set; }
      public string TabelaPrecoFrete { get; set; }
      public int? TipoFrete_TabelaPrecoFrete { get; set; }
      public long? IDFaixaPrecoFrete { get; set; }
      public decimal? Valor_FaixaPrecoFrete { get; set; }
      public decimal Peso { get; set; }
      public decimal? Volume { get; set; }
      public bool Industrializado { get; set; }
      public decimal? ValorItem { get; set; }
      public long IDAgrupamento { get; set; }
      public string Agrupamento { get; set; }
      /// <summary>
      /// The whole band object is held here, next to IDFaixaPrecoFrete and Valor_FaixaPrecoFrete
      /// copied as plain values.
      /// </summary>
      public faixaprecofrete.FaixaPrecoFrete FaixaFrete { get; set; }
   }
}
