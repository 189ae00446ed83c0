using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR_CALCULO")]
    public class Formulador_Calculo : SyncEntity
    {
        [Key] [Column("IDFORMULADOR_CALCULO")]
        public long IDFormulador_Calculo { get; set; }
        [Column("IDFORMULADOR_FORMULA")]
        public long? IDFormulador_Formula { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("QTDMATERIAPRIMA")]
        public decimal? Qtdmateriaprima { get; set; }
    }
}
