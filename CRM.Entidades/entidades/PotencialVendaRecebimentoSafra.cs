using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALVENDARECEBIMENTOSAFRA")]
    public class PotencialVendaRecebimentoSafra : SyncEntity
    {
        [Key] [Column("IDPOTENCIALVENDARECEBIMENTOSAFRA")]
        public long IDPotencialVendaRecebimentoSafra { get; set; }
        [Column("IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE")]
        public long? IDConfiguradorAcompanhamentoPotencialCliente { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("POTENCIALRECEBIMENTO")]
        public string Potencialrecebimento { get; set; }
        [Column("POTENCIALVENDA")]
        public string Potencialvenda { get; set; }
    }
}
