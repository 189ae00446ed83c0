using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VARIEDADE")]
    public class Variedade : SyncEntity
    {
        [Key] [Column("IDVARIEDADE")]
        public long IDVariedade { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CICLO")]
        public string Ciclo { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("PADRAO")]
        public string Padrao { get; set; }
        public override string ToString() => Descricao;
    }
}
