using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CLIENTELANCAMENTOPOTENCIALCLIENTE")]
    public class ClienteLancamentoPotencialCliente : SyncEntity
    {
        [Key] [Column("IDCLIENTELANCAMENTOPOTENCIALCLIENTE")]
        public long IDClienteLancamentoPotencialCliente { get; set; }
        [Column("IDLANCAMENTOPOTENCIALCLIENTE")]
        public long? IDLancamentoPotencialCliente { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("STATUS")]
        public int? Status { get; set; }
    }
}
