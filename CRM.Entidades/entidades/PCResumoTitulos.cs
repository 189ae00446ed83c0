using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PCRESUMOTITULOS")]
    public class PCResumoTitulos : SyncEntity
    {
        [Key] [Column("IDPCRESUMOTITULOS")]
        public long IDPCResumoTitulos { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("VENCIDO")]
        public string Vencido { get; set; }
        [Column("QUANTIDADE", TypeName = "NUMERIC")]
        public decimal? Quantidade { get; set; }
        [Column("VALOR", TypeName = "NUMERIC")]
        public decimal? Valor { get; set; }
    }
}
