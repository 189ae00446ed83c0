/*
 * Holds a commercial reference: first and last purchase dates and values, the largest purchase and
 * the payment form.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.referenciacomercial
{
    public class ReferenciaComercial
    {
        [PrimaryKey]
        [Column("IDREFERENCIACOMERCIAL")]
        public long Idreferenciacomercial { get; set; }

        /// <summary>
        /// The dates and amounts are nullable, so any of them can be missing.
        /// </summary>
        [Column("DATAPRIMEIRACOMPRA")]
        public DateTime? Dataprimeiracompra { get; set; }

        [Column("VALORMAIORCOMPRA")]
        public decimal? Valormaiorcompra { get; set; }

        [Column("DATAULTIMACOMPRA")]
        public DateTime? Dataultimacompra { get; set; }

        [Column("VALORULTIMACOMPRA")]
        public decimal? Valorultimacompra { get; set; }

        [Column("FORMAPAGAMENTO")]
        public string Formapagamento { get; set; }

        /// <summary>
        /// These three flags have no Column attribute and are never set by this class.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
