using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGISTRANTEAREAATUACAO")]
    public class RegistranteAreaAtuacao : SyncEntity
    {
        [Key] [Column("IDREGISTRANTEAREAATUACAO")]
        public long IDRegistranteAreaAtuacao { get; set; }
        [NotMapped]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDREGISTRANTE")]
        public long? IDRegistrante { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
