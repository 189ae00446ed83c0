using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AGENDA")]
    public class Agenda : SyncEntity
    {
        [Key] [Column("IDAGENDA")]
        public long idagenda { get; set; }
        [Column("CANCELADA")]
        public bool? Cancelada { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("DATAHORAFIM")]
        public DateTime? DataHoraFim { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime? DataHoraInicio { get; set; }
        [Column("DATAHORAAGENDAMENTO")]
        public DateTime? Datahoraagendamento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public long IDChave { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDLEAD")]
        public long? IDLead { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDOPORTUNIDADE")]
        public long? IDOportunidade { get; set; }
        [Column("IDOPORTUNIDADE_HISTORICO")]
        public long? IDOportunidade_Historico { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPOSTODETRABALHO")]
        public long? IDPostoDeTrabalho { get; set; }
        [Column("IDQUESTIONARIOPOSVENDA")]
        public long? IDQuestionarioPosVenda { get; set; }
        [Column("IDSSSOLICITACAO")]
        public long? IDSSSolicitacao { get; set; }
        [Column("IDSOLICITACAODEVISITA")]
        public long? IDSolicitacaoDeVisita { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDOBJETO")]
        public long? IdObjeto { get; set; }
        [Column("IDORIGEM")]
        public long? IdOrigem { get; set; }
        [Column("IDUSUARIOAGENDADOR")]
        public long? Idusuarioagendador { get; set; }
        [Column("OPERACAO")]
        public string Operacao { get; set; }
        [Column("ORIGEM")]
        public string Origem { get; set; }
        [Column("PARTICULAR")]
        public bool? Particular { get; set; }
        [Column("REALIZADA")]
        public bool? Realizada { get; set; }
        [Column("VALORANTERIOR")]
        public decimal? ValorAnterior { get; set; }
        [Column("VALORATUAL")]
        public decimal? ValorAtual { get; set; }
        [Column("VALOR_ANTERIOR")]
        public decimal? Valor_anterior { get; set; }
        [Column("VALOR_ATUAL")]
        public decimal? Valor_atual { get; set; }
        [NotMapped]
        public string chave { get; set; }
    }
}
