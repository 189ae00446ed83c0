using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELAPRECOFRETEFRETEPORPRODUTO")]
    public class TabelaPrecoFreteFretePorProduto : SyncEntity
    {
        [Key] [Column("IDTABELAPRECOFRETEFRETEPORPRODUTO")]
        public long IDTabelaPrecoFreteFretePorProduto { get; set; }
        [Column("IDTABELAPRECOFRETE")]
        public long? IDTabelaPrecoFrete { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
