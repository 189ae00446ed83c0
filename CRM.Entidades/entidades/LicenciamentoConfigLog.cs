using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LICENCIAMENTOCONFIGLOG")]
    public class LicenciamentoConfigLog : SyncEntity
    {
        [Key] [Column("IDLICENCIAMENTOCONFIGLOG")]
        public long IDLicenciamentoConfigLog { get; set; }
        [Column("DECRIPTADO")]
        public string Decriptado { get; set; }
    }
}
