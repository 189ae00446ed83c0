using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMPRESACONCORRENTE")]
    public class Empresaconcorrente : SyncEntity
    {
        [Key] [Column("IDEMPRESACONCORRENTE")]
        public long idempresaconcorrente { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDCLASSEDEPRODUTOSUPERIOR")]
        public long? IDClasseDeProdutoSuperior { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("ICONE")]
        public string Icone { get; set; }
    }
}
