using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("COMPETENCIACOMISSAO")]
    public class CompetenciaComissao : SyncEntity
    {
        [Key] [Column("IDCOMPETENCIACOMISSAO")]
        public long IDCompetenciaComissao { get; set; }
        [NotMapped]
        public decimal Codigo { get; set; }
        [NotMapped]
        public long IDFilial { get; set; }
        [NotMapped]
        public long IDGrupoEmpresarial { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
