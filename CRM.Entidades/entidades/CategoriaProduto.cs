using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CATEGORIAPRODUTO")]
    public class CategoriaProduto : SyncEntity
    {
        [Key] [Column("IDCATEGORIAPRODUTO")]
        public long IDCategoriaProduto { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public int Codigo { get; set; }
        [Column("CORCATEGORIA")]
        public string Corcategoria { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("ORDEMAPRESENTACAO")]
        public int? Ordemapresentacao { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
