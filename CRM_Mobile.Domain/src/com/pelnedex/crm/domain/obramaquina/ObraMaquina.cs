/*
 * Maps one machine-class entry of a work site, holding the product-class id, its name as text and
 * an optional hour count.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.obramaquina
{
    public class ObraMaquina
    {
        [Column("IDOBRAMAQUINAS")]
        public long idObraMaquina { get; set; }
        [Column("IDOBRA")]
        public long idObra { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long idClasseDeProduto { get; set; }        
        [Column("QUANTIDADEHORAS")]
        public Decimal? quantidadeHoras { get; set; }
        [Column("CLASSEDEPRODUTO")]
        public String classeDeProduto { get; set; }
    }
}
