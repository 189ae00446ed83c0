using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REFERENCIABANCARIA")]
    public class ReferenciaBancaria : SyncEntity
    {
        [Key] [Column("IDREFERENCIABANCARIA")]
        public long Idreferenciabancaria { get; set; }
        [Column("BANCO")]
        public string Banco { get; set; }
        [Column("CONTA")]
        public string Conta { get; set; }
        [Column("IDAGENCIA")]
        public long? IDAgencia { get; set; }
    }
}
