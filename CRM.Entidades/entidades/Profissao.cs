using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROFISSAO")]
    public class Profissao : SyncEntity
    {
        [Key] [Column("IDPROFISSAO")]
        public long IDProfissao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
