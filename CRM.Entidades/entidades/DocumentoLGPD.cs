using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DOCUMENTOLGPD")]
    public class DocumentoLGPD : SyncEntity
    {
        [Key] [Column("IDDOCUMENTOLGPD")]
        public long IDDocumentoLGPD { get; set; }
        [Column("CODIGO")]
        public long Codigo { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
    }
}
