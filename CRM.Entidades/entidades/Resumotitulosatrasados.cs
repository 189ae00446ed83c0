using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("RESUMOTITULOSATRASADOS")]
    public class Resumotitulosatrasados : SyncEntity
    {
        [Key] [Column("IDRESUMOTITULOSATRASADOS")]
        public long IDResumotitulosatrasados { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("DESCRICAO1")]
        public string Descricao1 { get; set; }
        [Column("QUANTIDADE1", TypeName = "NUMERIC")]
        public decimal? Quantidade1 { get; set; }
        [Column("VALOR1", TypeName = "NUMERIC")]
        public decimal? Valor1 { get; set; }
        [Column("DESCRICAO2")]
        public string Descricao2 { get; set; }
        [Column("QUANTIDADE2", TypeName = "NUMERIC")]
        public decimal? Quantidade2 { get; set; }
        [Column("VALOR2", TypeName = "NUMERIC")]
        public decimal? Valor2 { get; set; }
        [Column("DESCRICAO3")]
        public string Descricao3 { get; set; }
        [Column("QUANTIDADE3", TypeName = "NUMERIC")]
        public decimal? Quantidade3 { get; set; }
        [Column("VALOR3", TypeName = "NUMERIC")]
        public decimal? Valor3 { get; set; }
        [Column("DESCRICAO4")]
        public string Descricao4 { get; set; }
        [Column("QUANTIDADE4", TypeName = "NUMERIC")]
        public decimal? Quantidade4 { get; set; }
        [Column("VALOR4", TypeName = "NUMERIC")]
        public decimal? Valor4 { get; set; }
        [Column("DESCRICAO5")]
        public string Descricao5 { get; set; }
        [Column("QUANTIDADE5", TypeName = "NUMERIC")]
        public decimal? Quantidade5 { get; set; }
        [Column("VALOR5", TypeName = "NUMERIC")]
        public decimal? Valor5 { get; set; }
    }
}
