using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSODESPESASANEXO")]
    public class SolicitacaoReembolsoDespesasAnexo : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSODESPESASANEXO")]
        public long IDSolicitacaoReembolsoDespesasAnexo { get; set; }
        [Column("DATAHORAALTERACAO")]
        public DateTime DataHoraAlteracao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("NOMEANEXO")]
        public string NomeAnexo { get; set; }
    }
}
