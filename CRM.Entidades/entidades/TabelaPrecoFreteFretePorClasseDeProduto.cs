using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELAPRECOFRETEFRETEPORCLASSEDEPRODUTO")]
    public class TabelaPrecoFreteFretePorClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDTABELAPRECOFRETEFRETEPORCLASSEDEPRODUTO")]
        public long IDTabelaPrecoFreteFretePorClasseDeProduto { get; set; }
        [Column("IDTABELAPRECOFRETE")]
        public long? IDTabelaPrecoFrete { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
    }
}
