using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITODOCUMENTO")]
    public class PropostaCreditoDocumento : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITODOCUMENTO")]
        public long IDPropostaCreditoDocumento { get; set; }
        [Column("DOCUMENTO")]
        public string Documento { get; set; }
        [Column("IDPROPOSTACREDITO")]
        public long? IDPropostaCredito { get; set; }
        [Column("NOMEARQUIVO")]
        public string NomeArquivo { get; set; }
    }
}
