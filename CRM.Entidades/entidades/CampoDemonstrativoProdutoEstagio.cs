using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOPRODUTOESTAGIO")]
    public class CampoDemonstrativoProdutoEstagio : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOPRODUTOESTAGIO")]
        public long IDCampoDemonstrativoProdutoEstagio { get; set; }
        [Column("IDCAMPODEMONSTRATIVOPRODUTO")]
        public long? IDCampoDemonstrativoProduto { get; set; }
        [Column("IDESTAGIO")]
        public long? IDEstagio { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
