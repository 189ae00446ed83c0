using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFORDEMCARREGAMENTO")]
    public class ConfOrdemCarregamento : SyncEntity
    {
        [Key] [Column("IDCONFORDEMCARREGAMENTO")]
        public long IDConfOrdemCarregamento { get; set; }
        [Column("COMPORTAMENTOCAMPOTIPOORDEMCARREGAMENTO")]
        public ComportamentoCampoTipoOrdemCarregamento ComportamentoCampoTipoOrdemCarregamento { get; set; }
        [Column("CONCATENARVENCIMENTOENUMEROPEDIDO")]
        public bool ConcatenarVencimentoENumeroPedido { get; set; }
        [Column("PERMITIRMULTIPLOSPARCEIROSNAORDEMDECARREGAMENTO")]
        public bool PermitirMultiplosParceirosNaOrdemDeCarregamento { get; set; }
        [Column("USARLOCALDEENTREGADOPEDIDO")]
        public EnumUsarLocaldeEntregadoPedido UsarLocaldeEntregadoPedido { get; set; }
    }
}
