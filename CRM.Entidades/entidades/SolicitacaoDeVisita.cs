using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
        [Column("DESCRICAOPROPRIEDADE")]
        public string DescricaoPropriedade { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [Column("NOMEPARCEIRO")]
        public string NomeParceiro { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("TELEFONECONTATO")]
        public string TelefoneContato { get; set; }
        [Column("CHECK")]
        public string check { get; set; }
    }
}
