using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAO")]
    public class Solicitacao : SyncEntity
    {
        [Key] [Column("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DATAPREVISTACONCLUSAO")]
        public DateTime? DataPrevistaConclusao { get; set; }
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }
        [Column("IDCONTATO")]
        public long? IDContato { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
        [Column("IDSOLICITACAONIVELPRIORIZACAO")]
        public long? IdSolicitacaoNivelPriorizacao { get; set; }
        [Column("IDSOLICITACAOORIGEM")]
        public long? IDSolicitacaoOrigem { get; set; }
        [Column("IDSOLICITACAOSTATUS")]
        public long? IDSolicitacaoStatus { get; set; }
        [Column("IDTIPOCRITICIDADE")]
        public long? IDTipoCriticidade { get; set; }
        [Column("IDTIPOSOLICITACAO")]
        public long? IDTipoSolicitacao { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDUSUARIOCRIADOR")]
        public long? IDUsuarioCriador { get; set; }
        [Column("INTERNA")]
        public bool? Interna { get; set; }
        [Column("JUSTIFICATIVACANCELAMENTO")]
        public string JustificativaCancelamento { get; set; }
        [Column("PECAMAQUINA")]
        public string PecaMaquina { get; set; }
        [Column("PESSOAREFERIDA")]
        public string PessoaReferida { get; set; }
    }
}
