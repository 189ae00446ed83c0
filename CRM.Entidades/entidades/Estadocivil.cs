using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ESTADOCIVIL")]
    public class Estadocivil : SyncEntity
    {
        [Key] [Column("IDESTADOCIVIL")]
        public long idestadocivil { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("EC")]
        public string Ec { get; set; }
        public override string ToString() => Descricao;
    }
}
