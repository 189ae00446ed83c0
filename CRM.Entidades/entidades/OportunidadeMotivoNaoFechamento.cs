using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVONAOFECHAMENTO")]
    public class OportunidadeMotivoNaoFechamento : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVONAOFECHAMENTO")]
        public long IDOportunidadeMotivoNaoFechamento { get; set; }
        [Column("ANO")]
        public string Ano { get; set; }
        [Column("COMPROUDACONCORRENCIA")]
        public string ComprouDaConcorrencia { get; set; }
        [Column("DESCRICAOMOTIVONAOFECHAMENTO")]
        public string DescricaoMotivoNaoFechamento { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long IDBancoCooperativa { get; set; }
        [Column("IDBANCOCOOPERATIVADESCRICAO")]
        public long IDBancoCooperativaDescricao { get; set; }
        [Column("IDDEPARTAMENTOGERADORINSATISFACAO")]
        public long IDDepartamentoGeradorInsatisfacao { get; set; }
        [Column("IDDEPARTAMENTOGERADORINSATISFACAODESCRICAO")]
        public long IDDepartamentoGeradorInsatisfacaoDescricao { get; set; }
        [Column("IDDIFERENCIALCONDICAODEPAGAMENTO")]
        public long IDDiferencialCondicaoDePagamento { get; set; }
        [Column("IDDIFERENCIALCONDICAODEPAGAMENTODESCRICAO")]
        public long IDDiferencialCondicaoDePagamentoDescricao { get; set; }
        [Column("IDEMPRESACONCORRENTE")]
        public long IDEmpresaconcorrente { get; set; }
        [Column("IDEMPRESACONCORRENTEDESCRICAO")]
        public long IDEmpresaconcorrenteDescricao { get; set; }
        [Column("IDGRUPO")]
        public long IDGRupo { get; set; }
        [Column("IDGRUPODESCRICAO")]
        public long IDGRupoDescricao { get; set; }
        [Column("IDMARCA")]
        public long IDMarca { get; set; }
        [Column("IDMARCADESCRICAO")]
        public long IDMarcaDescricao { get; set; }
        [Column("IDMOTIVODESISTENCIA")]
        public long IDMotivoDesistencia { get; set; }
        [Column("IDMOTIVODESISTENCIADESCRICAO")]
        public long IDMotivoDesistenciaDescricao { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }
        [Column("IDOPORTUNIDADEMOTIVO")]
        public long IDOportunidadeMotivo { get; set; }
        [Column("IDOPORTUNIDADEMOTIVODESCRICAO")]
        public long IDOportunidadeMotivoDescricao { get; set; }
        [Column("IDORIGEMCOMPRA")]
        public long IDOrigemCompra { get; set; }
        [Column("IDORIGEMCOMPRADESCRICAO")]
        public long IDOrigemCompraDescricao { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDPRODUTOCONCORRENTE")]
        public long IDProdutoConcorrente { get; set; }
        [Column("IDPRODUTOCONCORRENTEDESCRICAO")]
        public long IDProdutoConcorrenteDescricao { get; set; }
        [Column("IDPRODUTODESCRICAO")]
        public long IDProdutoDescricao { get; set; }
        [Column("IDTIPOINDEFERIMENTOCREDITO")]
        public long IDTipoIndeferimentoCredito { get; set; }
        [Column("IDTIPOINDEFERIMENTOCREDITODESCRICAO")]
        public long IDTipoIndeferimentoCreditoDescricao { get; set; }
        [Column("IDTIPOINSATISFACAO")]
        public long IDTipoInsatisfacao { get; set; }
        [Column("IDTIPOINSATISFACAODESCRICAO")]
        public long IDTipoInsatisfacaoDescricao { get; set; }
        [Column("INDISPONIBILIDADEDEESTOQUE")]
        public int IndisponibilidadeDeEstoque { get; set; }
        [Column("PRECOCONCORRENTE")]
        public decimal PrecoConcorrente { get; set; }
        [Column("PRETENDECOMPRARNOFUTURO")]
        public string PretendeComprarNoFuturo { get; set; }
        [Column("PROGRAMARALERTA")]
        public string ProgramarAlerta { get; set; }
        [Column("TEMPOMES")]
        public string TempoMes { get; set; }
    }
}
