using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAO")]
    public class ConfiguradorAvaliacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAO")]
        public long IDConfiguradorAvaliacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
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
