using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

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
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDFORNECEDOR")]
        public long? IDFornecedor { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTIPOFORNECEDOR")]
        public long? IDTipoFornecedor { get; set; }
        [Column("PERCENTUALPARTICIPACAO")]
        public decimal Percentualparticipacao { get; set; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [NotMapped]
        public TipoFornecedor TipoFornecedorEntidade { get; set; }
    }
}
