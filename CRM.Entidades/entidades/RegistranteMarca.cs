using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGISTRANTEMARCA")]
    public class RegistranteMarca : SyncEntity
    {
        [Key] [Column("IDREGISTRANTEMARCA")]
        public long IDRegistranteMarca { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDREGISTRANTE")]
        public long IDRegistrante { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("RM")]
        public string Rm { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
