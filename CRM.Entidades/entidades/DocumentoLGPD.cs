using System;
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
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("TIPODOCUMENTO")]
        public int? TipoDocumento { get; set; }
    }
}
