using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROCESSO")]
    public class Processo : SyncEntity
    {
        [Key] [Column("IDPROCESSO")]
        public long IDProcesso { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public decimal? Codigo { get; set; }
        [Column("DATAVALIDADE")]
        public DateTime? DataValidade { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("LOCALRESTRITO")]
        public int? LocalRestrito { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("PRECOALVO")]
        public decimal? PrecoAlvo { get; set; }
        [Column("PROCESSODESCONTOEDADOSCADASTRAIS")]
        public decimal? ProcessoDescontoEDadosCadastrais { get; set; }
        [Column("PROCESSOFAIXAMARGEMSUBGRUPO")]
        public decimal? ProcessoFaixaMargemSubGrupo { get; set; }
        [Column("PROCESSOFAIXAMARGEMTABELADEPRECO")]
        public decimal? ProcessoFaixaMargemTabelaDePreco { get; set; }
        [Column("PROCESSOAPROVACAOFAIXACOMISSAO")]
        public decimal? Processoaprovacaofaixacomissao { get; set; }
        [Column("PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO", TypeName = "NUMERIC")]
        public string Processoaprovacaosegmentacaoclassedeproduto { get; set; }
        [Column("PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO", TypeName = "NUMERIC")]
        public decimal? Processoaprovacaosegmentacaofaixadesconto { get; set; }
        [Column("PROCESSODESCONTO")]
        public decimal? Processodesconto { get; set; }
        [Column("PROCESSOEDICAOFAIXACOMISSAO")]
        public decimal? Processoedicaofaixacomissao { get; set; }
        [Column("PROCESSOFAIXADESCONTO")]
        public decimal? Processofaixadesconto { get; set; }
        [Column("PROCESSOFAIXADESCONTOGERAL")]
        public decimal? ProcessofaixadescontoGeral { get; set; }
        [Column("PROCESSOFAIXADESCONTOSUBGRUPO")]
        public decimal? ProcessofaixadescontoSubGrupo { get; set; }
        [Column("PROCESSOFAIXALIMITE")]
        public decimal? Processofaixalimite { get; set; }
        [Column("PROCESSOTIPONEGOCIACAO")]
        public string Processotiponegociacao { get; set; }
    }
}
