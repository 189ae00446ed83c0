using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROFORNECEDOR")]
    public class ParceiroFornecedor : SyncEntity
    {
        [Key] [Column("IDPARCEIROFORNECEDOR")]
        public long IDParceiroFornecedor { get; set; }
        [NotMapped]
        public ClasseDeProduto ClasseDeProdutoEntidade { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [NotMapped]
        public Fornecedor FornecedorEntidade { get; set; }
        [Column("PERCENTUALPARTICIPACAO")]
        public decimal Percentualparticipacao { get; set; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [NotMapped]
        public TipoFornecedor TipoFornecedorEntidade { get; set; }
    }
}
