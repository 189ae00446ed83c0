using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CLASSESDESERVICOS")]
    public class ClassesDeServicos : SyncEntity
    {
        [Key] [Column("IDCLASSESDESERVICOS")]
        public long IDClassesDeServicos { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        public override string ToString() => Descricao;
    }
}
