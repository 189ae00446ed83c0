using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRECOPRODUTO")]
    public class Precoproduto : SyncEntity
    {
        [Key] [Column("IDPRECOPRODUTO")]
        public long IDPrecoproduto { get; set; }
        [Column("DATAFINAL")]
        public DateTime? DataFinal { get; set; }
        [Column("DATAINICIAL")]
        public DateTime? DataInicial { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [Column("VALOREMDOLAR")]
        public decimal? Valoremdolar { get; set; }
    }
}
