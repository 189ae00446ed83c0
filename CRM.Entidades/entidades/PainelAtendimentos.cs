using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOS")]
    public class PainelAtendimentos : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOS")]
        public long IDPainelAtendimentos { get; set; }
        [Column("ATIVIDADE")]
        public string Atividade { get; set; }
        [Column("DATAAGENDA")]
        public DateTime DataAgenda { get; set; }
        [Column("DATAFINALIZADO")]
        public DateTime? DataFinalizado { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATALIMITEREPROGRAMACAO")]
        public DateTime? Datalimitereprogramacao { get; set; }
        [Column("DATAREPROGRAMACAO")]
        public DateTime? Datareprogramacao { get; set; }
        [Column("DETALHAMENTOJUSTIFICATIVA")]
        public string Detalhamentojustificativa { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDLOCALFATURAMENTO")]
        public long IDLocalFaturamento { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("IDPAINELATENDIMENTOSFLUXO")]
        public long? IDPainelAtendimentosFluxo { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDTIPODEJUSTIFICATIVA")]
        public long IDTipodeJustificativa { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDUSUARIORESPONSAVEL")]
        public long? IDUsuarioResponsavel { get; set; }
        [Column("LEMBRETEGERARPEDIDO")]
        public string Lembretegerarpedido { get; set; }
        [Column("NUMEROTITULO")]
        public string NumeroTitulo { get; set; }
        [NotMapped]
        public PainelAtendimentosFluxo PainelAtendimentosFluxoEntidade { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
