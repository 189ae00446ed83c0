using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("HISTORICOAQUISICAOPRODUTOS")]
    public class Historicoaquisicaoprodutos : SyncEntity
    {
        [Key] [Column("IDHISTORICOAQUISICAOPRODUTOS")]
        public long IDHistoricoaquisicaoprodutos { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("AQUISICAOPRIMEIROANO", TypeName = "NUMERIC")]
        public decimal? AquisicaoPrimeiroAno { get; set; }
        [Column("AQUISICAOSEGUNDOANO", TypeName = "NUMERIC")]
        public decimal? AquisicaoSegundoAno { get; set; }
        [Column("AQUISICAOTERCEIROANO", TypeName = "NUMERIC")]
        public decimal? AquisicaoTerceiroAno { get; set; }
    }
}
