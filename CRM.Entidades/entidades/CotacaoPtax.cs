using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOPTAX")]
    public class CotacaoPtax : SyncEntity
    {
        [Key] [Column("IDCOTACAOPTAX")]
        public long IDCotacaoPtax { get; set; }
        [Column("DATACOTACAO")]
        public DateTime? DataCotacao { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("VALOR", TypeName = "NUMERIC")]
        public decimal Valor { get; set; }
    }
}
