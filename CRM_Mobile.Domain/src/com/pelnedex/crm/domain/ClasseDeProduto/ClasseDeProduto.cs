/*
 * Maps a product-class row through sqlite-net attributes and also acts as an equality comparer, so
 * classes can be deduplicated or looked up by id alone. A class links to its parent through
 * idClasseDeProdutoSuperior, and ToString returns descricao, so lists of classes display their
 * descriptions directly.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace com.pelnedex.crm.domain.ClasseDeProduto
{
    public class ClasseDeProduto : IEqualityComparer<ClasseDeProduto>
    {
        [PrimaryKey, Column("IDCLASSEDEPRODUTO")]
        public long idClasseDeProduto { get; set; } = -1;

        [Column("IDCLASSEDEPRODUTOSUPERIOR")]
        public long? idClasseDeProdutoSuperior { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("ATIVO")]
        public int ativo { get; set; }

        public int nivel { get; set; }

        [Column("QUANT")]
        public int quant { get; set; }

        [Column("CONDICOESGERAISVENDA")]
        public string CondicoesGeraisVenda { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so callers can append without a null check; it
        /// has no Column attribute.
        /// </summary>
        public List<decimal> caminho { get; set; } = new List<decimal>();

        public override string ToString()
        {
            return descricao;
        }


        /// <summary>
        /// Compares only idClasseDeProduto: two instances with id 12 are equal even if codigo or
        /// descricao differ, and two instances still at the default -1 are equal too.
        /// </summary>
        public bool Equals(ClasseDeProduto x, ClasseDeProduto y)
        {
            return x.idClasseDeProduto.Equals(y.idClasseDeProduto);
        }

        public int GetHashCode(ClasseDeProduto obj)
        {
            return obj.idClasseDeProduto.GetHashCode();
        }
    }
}
