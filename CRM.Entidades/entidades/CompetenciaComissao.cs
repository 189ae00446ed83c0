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
        [Column("CODIGO")]
        public decimal Codigo { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
