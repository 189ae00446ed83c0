using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DOCUMENTOLGPD")]
    public class DocumentoLGPD : SyncEntity
    {
        [Key] [Column("IDDOCUMENTOLGPD")]
        public long IDDocumentoLGPD { get; set; }
        [NotMapped]
        public long Codigo { get; set; }
        [NotMapped]
        public long IDFilial { get; set; }
        [NotMapped]
        public long IDGrupoEmpresarial { get; set; }
    }
}
