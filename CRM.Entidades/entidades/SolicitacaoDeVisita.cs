using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAODEVISITA")]
    public class SolicitacaoDeVisita : SyncEntity
    {
        [Key] [Column("IDSOLICITACAODEVISITA")]
        public long IDSolicitacaoDeVisita { get; set; }
        [Column("DATAAGENDADA")]
        public DateTime? DataAgendada { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATASOLICITACAO")]
        public DateTime DataSolicitacao { get; set; }
        [Column("DATAHORADESEJADA")]
        public DateTime? Datahoradesejada { get; set; }
        [Column("DATAHORARETORNO")]
        public DateTime? Datahoraretorno { get; set; }
        [NotMapped]
        public string DescricaoPropriedade { get; set; }
        [NotMapped]
        public string Endereco { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSERVICO")]
        public long? IDServico { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("JUSTIFICATIVADECANCELAMENTO")]
        public string Justificativadecancelamento { get; set; }
        [Column("MOTIVOSOLICITACAO")]
        public string Motivosolicitacao { get; set; }
        [NotMapped]
        public string NomeParceiro { get; set; }
        [NotMapped]
        public string Observacao { get; set; }
        [Column("TELEFONECONTATO")]
        public string TelefoneContato { get; set; }
        /// <summary>Ticked in the visit list (screen state only).</summary>
        [NotMapped]
        public bool check { get; set; }
        [NotMapped]
        public long? IDPropriedade { get; set; }
        [NotMapped]
        public string DescricaoServico { get; set; }
        public override string ToString() => NomeParceiro;
    }
}
