/*
 * Maps one band of a commission table (IDTABELACOMISSAOFAIXA) through sqlite-net: initial and
 * final bounds for volume and for discount, the commission percentage, and a band type stored as a
 * decimal.
 */
using SQLite;

namespace com.pelnedex.crm.domain.tabelacomissao
{
    public class Tabelacomissaofaixaitem
    {
        [Column("IDTABELACOMISSAOFAIXA")]
        public long Idtabelacomissaofaixa { get; set; }

        [Column("VOLUMEINICIAL")]
        public decimal Volumeinicial { get; set; }

        [Column("VOLUMEFINAL")]
        public decimal Volumefinal { get; set; }

        [Column("DESCONTOINICIAL")]
        public decimal Descontoinicial { get; set; }

        [Column("DESCONTOFINAL")]
        public decimal Descontofinal { get; set; }

        [Column("PERCOMISSAO")]
        public decimal Percomissao { get; set; }

        [Column("TIPOFAIXA")]
        public decimal Tipofaixa { get; set; }

        /// <summary>
        /// Defaults to -1 with no AutoIncrement, so a distinct key must be set before insert.
        /// </summary>
        [Column("IDTABELACOMISSAOFAIXAITEM"), PrimaryKey]
        public long Idtabelacomissaofaixaitem 
        { get; set; } = -1;
    }
}
