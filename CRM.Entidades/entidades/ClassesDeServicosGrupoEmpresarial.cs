using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CLASSESDESERVICOSGRUPOEMPRESARIAL")]
    public class ClassesDeServicosGrupoEmpresarial : SyncEntity
    {
        [Key] [Column("IDCLASSESDESERVICOSGRUPOEMPRESARIAL")]
        public long IDClassesDeServicosGrupoEmpresarial { get; set; }
        [Column("CODIGODEINTEGRACAO")]
        public string CodigoDeIntegracao { get; set; }
        [Column("IDCLASSESDESERVICOS")]
        public long IDClassesDeServicos { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
    }
}
