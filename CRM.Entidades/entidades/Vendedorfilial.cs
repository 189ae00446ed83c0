using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VENDEDORFILIAL")]
    public class Vendedorfilial : SyncEntity
    {
        [Key] [Column("IDVENDEDORFILIAL")]
        public long IDVendedorfilial { get; set; }
    }
}
