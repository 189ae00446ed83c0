using System;
using System.Collections.Generic;
using SQLite;

namespace com.pelnedex.crm.domain.produto
{
    /// <summary>
    /// Partner company under agreement (conveniada) for a product, in force between its dates,
    /// with the conditions it sets in a multi-selection order.
    /// </summary>
    [Table("CONVENIADAPORPRODUTO")]
    public class ConveniadasPorProduto
    {
        [PrimaryKey, Column("IDCONVENIADAPORPRODUTO")]
        public long getIdConveniadaPorProduto { get; set; }

        [Column("IDPRODUTO")]
        public long idProduto { get; set; }

        [Column("IDPARCEIROCONVENIADA")]
        public long? idParceiroConveniada { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime? dataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }

        [Ignore]
        public Produto produto { get; set; }

        [Ignore]
        public List<CondicionaisProduto> condicionaisProdutos { get; set; }
    }
}
