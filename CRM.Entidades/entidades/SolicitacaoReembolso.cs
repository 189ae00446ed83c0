using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSO")]
    public class SolicitacaoReembolso : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSO")]
        public long IDSolicitacaoReembolso { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("ERROINTEGRACAO")]
        public string Errointegracao { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
        [NotMapped]
        public Atendimento AtendimentoEntidade { get; set; }
    }
}
