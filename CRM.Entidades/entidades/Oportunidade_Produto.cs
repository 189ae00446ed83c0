using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADE_PRODUTO")]
    public class Oportunidade_Produto : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADE_PRODUTO")]
        public long IDOportunidade_Produto { get; set; }
        [Column("CAMBIO")]
        public string Cambio { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFECHAMENTOESPERADA")]
        public DateTime? DataFechamentoEsperada { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("DATAOPORTUNIDADE_TIPO_STATUS")]
        public DateTime? Dataoportunidade_tipo_status { get; set; }
        [Column("DATAPREVISAODEFATURAMENTO")]
        public DateTime? Dataprevisaodefaturamento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DESCRICAOMOTIVONAOFECHAMENTO")]
        public string DescricaoMotivoNaoFechamento { get; set; }
        [NotMapped]
        public bool GerarPedido { get; set; }
        [Column("IDAGENDA")]
        public long? IDAgenda { get; set; }
        [Column("IDCONTATO")]
        public long? IDContato { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDMOTIVOCOMPRAOBJECAO")]
        public long? IDMotivoCompraObjecao { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long? IDOportunidade { get; set; }
        [Column("IDOPORTUNIDADETERMOMETRO")]
        public long? IDOportunidadeTermometro { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL_ETAPA")]
        public long? IDOportunidade_Funil_Etapa { get; set; }
        [Column("IDOPORTUNIDADE_MOTIVO")]
        public long? IDOportunidade_Motivo { get; set; }
        [Column("IDOPORTUNIDADE_TIPO_STATUS")]
        public long? IDOportunidade_Tipo_Status { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDREVENDA")]
        public long? IDRevenda { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
        public long? IdTipoOrigemClienteOportunidade { get; set; }
        [Column("MOEDA")]
        public string Moeda { get; set; }
        [NotMapped]
        public string NomeProduto { get; set; }
        [Column("PERC_PROBABILIDADE_FECHAMENTO")]
        public decimal? Perc_probabilidade_fechamento { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("QUANTIDADE", TypeName = "NUMERIC")]
        public decimal? Quantidade { get; set; }
        [NotMapped]
        public decimal QuantidadeDisponivel { get; set; }
        [Column("REALIZADA")]
        public string Realizada { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
        [Column("TELEFONEVENDEDORREVENDA")]
        public string TelefoneVendedorRevenda { get; set; }
        [Column("TIPODEMAQUINA")]
        public int? TipoDeMaquina { get; set; }
        [NotMapped]
        public decimal Total { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("VENDADIRETAFABRICA")]
        public string VendaDiretaFabrica { get; set; }
        [Column("VENDEDORREVENDA")]
        public string VendedorRevenda { get; set; }
    }
}
