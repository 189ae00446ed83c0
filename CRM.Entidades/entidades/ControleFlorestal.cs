using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLEFLORESTAL")]
    public class ControleFlorestal : SyncEntity
    {
        [Key] [Column("IDCONTROLEFLORESTAL")]
        public long IDControleFlorestal { get; set; }
        [NotMapped]
        public decimal? areaControle { get; set; }
        [NotMapped]
        public string descricaoControle { get; set; }
        [NotMapped]
        public string descricaoPropriedade { get; set; }
        [NotMapped]
        public string faixaDescricaoControle { get; set; }
    }
}
