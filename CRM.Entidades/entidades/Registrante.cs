using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGISTRANTE")]
    public class Registrante : SyncEntity
    {
        [Key] [Column("IDREGISTRANTE")]
        public long idregistrante { get; set; }
        [Column("CNPJ")]
        public string Cnpj { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("EXIBIRESTOQUEPORPADRAO")]
        public bool? Exibirestoqueporpadrao { get; set; }
    }
}
