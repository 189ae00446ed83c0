using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAO")]
    public class ConfiguradorAvaliacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAO")]
        public long IDConfiguradorAvaliacao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIASVALIDADEVIGENCIA")]
        public int? Diasvalidadevigencia { get; set; }
        [Column("EXIBIRCODIGONADESCRICAODAMAQUINA")]
        public bool ExibirCodigoNaDescricaoDaMaquina { get; set; }
        [Column("IDREGRAAPROVACAOTECNICA")]
        public long IDRegraAprovacaoTecnica { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("ORDEMAVALIACAOCOMERCIAL")]
        public int OrdemAvaliacaoComercial { get; set; }
        [Column("ORDEMAVALIACAOFINANCEIRA")]
        public int OrdemAvaliacaoFinanceira { get; set; }
    }
}
