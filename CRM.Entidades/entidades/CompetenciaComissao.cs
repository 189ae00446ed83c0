using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COMPETENCIACOMISSAO")]
    public class CompetenciaComissao : SyncEntity
    {
        [Key] [Column("IDCOMPETENCIACOMISSAO")]
        public long IDCompetenciaComissao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public decimal Codigo { get; set; }
        [Column("DATAFIMAPRESENTACAO")]
        public DateTime? Datafimapresentacao { get; set; }
        [Column("DATAINICIOAPRESENTACAO")]
        public DateTime? Datainicioapresentacao { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
