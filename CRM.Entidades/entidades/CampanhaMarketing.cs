using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETING")]
    public class CampanhaMarketing : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETING")]
        public long IDCampanhaMarketing { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
