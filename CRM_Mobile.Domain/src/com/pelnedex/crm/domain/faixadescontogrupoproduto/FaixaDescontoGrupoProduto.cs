/*
 * Maps a discount range for a process step and an optional product class, with nullable range
 * bounds and nullable validity start and end dates.
 */
using System;
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.faixadescontogrupoproduto
{
    public class FaixaDescontoGrupoProduto
    {
        [PrimaryKey]
        [Column("IDFAIXADESCONTOGRUPOPRODUTO")]
        public long Idfaixadescontogrupoproduto { get; set; } = -1L;
    
        [Column("IDETAPAPROCESSO")]
        public long Idetapaprocesso { get; set; }
    
        /// <summary>
        /// System.Nullable&lt;long&gt; is the same type as long?, as used in the other classes.
        /// </summary>
        [Column("IDCLASSEDEPRODUTO")]
        public System.Nullable<long> Idclassedeproduto { get; set; }
    
        [Column("FAIXAINICIAL")]
        public System.Nullable<decimal> Faixainicial { get; set; }
    
        [Column("FAIXAFINAL")]
        public System.Nullable<decimal> Faixafinal { get; set; }
    
        [Column("INICIOVIGENCIA")]
        public System.Nullable<System.DateTime> Iniciovigencia { get; set; }
    
        [Column("FIMVIGENCIA")]
        public System.Nullable<System.DateTime> Fimvigencia { get; set; }

    }
}
