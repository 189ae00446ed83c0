using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GRUPOEMPRESARIAL")]
    public class GrupoEmpresarial : SyncEntity
    {
        [Key] [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDADMINISTRADOR")]
        public long? Idadministrador { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
    }
}
