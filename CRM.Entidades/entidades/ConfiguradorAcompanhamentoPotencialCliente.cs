using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE")]
    public class ConfiguradorAcompanhamentoPotencialCliente : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE")]
        public long IDConfiguradorAcompanhamentoPotencialCliente { get; set; }
    }
}
