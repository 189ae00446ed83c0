using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ESCOAMENTOPRODUTO")]
    public class EscoamentoProduto : SyncEntity
    {
        [Key] [Column("IDESCOAMENTOPRODUTO")]
        public long IDEscoamentoProduto { get; set; }
        [NotMapped]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDESCOAMENTOPARCEIRO")]
        public long? IDEscoamentoParceiro { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [NotMapped]
        public List<EscoamentoProdutoPeriodo> Periodos { get; set; }
    }
}
