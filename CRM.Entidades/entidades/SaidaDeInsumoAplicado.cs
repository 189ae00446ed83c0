using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SAIDADEINSUMOAPLICADO")]
    public class SaidaDeInsumoAplicado : SyncEntity
    {
        [Key] [Column("IDSAIDADEINSUMOAPLICADO")]
        public long IDSaidaDeInsumoAplicado { get; set; }
        [Column("IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS")]
        public long? IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados { get; set; }
    }
}
