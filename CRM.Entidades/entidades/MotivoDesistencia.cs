using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MOTIVODESISTENCIA")]
    public class MotivoDesistencia : SyncEntity
    {
        [Key] [Column("IDMOTIVODESISTENCIA")]
        public long IdMotivoDesistencia { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
