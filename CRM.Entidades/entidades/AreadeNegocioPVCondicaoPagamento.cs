using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AREADENEGOCIOPVCONDICAOPAGAMENTO")]
    public class AreadeNegocioPVCondicaoPagamento : SyncEntity
    {
        [Key] [Column("IDAREADENEGOCIOPVCONDICAOPAGAMENTO")]
        public long IDAreadeNegocioPVCondicaoPagamento { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }
        [Column("IDPVCONDICAOPAGAMENTO")]
        public long? IDPVCondicaoPagamento { get; set; }
    }
}
