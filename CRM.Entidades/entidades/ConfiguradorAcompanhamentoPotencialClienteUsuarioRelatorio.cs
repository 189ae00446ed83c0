using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTEUSUARIORELATORIO")]
    public class ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTEUSUARIORELATORIO")]
        public long IDConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio { get; set; }
        [Column("IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE")]
        public long? IDConfiguradorAcompanhamentoPotencialCliente { get; set; }
        [Column("IDUSUARIO1")]
        public long? Idusuario1 { get; set; }
        [Column("IDUSUARIO2")]
        public long? Idusuario2 { get; set; }
        [Column("IDUSUARIO3")]
        public long? Idusuario3 { get; set; }
    }
}
