using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>A work post a service-request service is assigned to (SSServicoDAO).</summary>
    [Table("SSPOSTODETRABALHO")]
    public class SSPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDSSPOSTODETRABALHO")]
        public long IDSSPostoDeTrabalho { get; set; }
        [Column("IDPOSTODETRABALHO")]
        public long? IDPostoDeTrabalho { get; set; }
        [Column("IDSSSERVICO")]
        public long? IDSSServico { get; set; }
    }
}
