/*
 * Maps a product-class row through SQLite-net Column attributes, adds a check flag and a Nivel
 * number, and treats two objects as the same class when their ids match.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.classeproduto
{
    public class ClasseProduto : IEquatable<ClasseProduto>
    {
        [Column("IDCLASSEDEPRODUTO")]
        public long idClasseProduto { get; set; }

        [Column("IDCLASSEDEPRODUTOSUPERIOR")]
        public long idClasseProdutoSuperior { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("ICONE")]
        public string icone { get; set; }

        public bool check { get; set; }

        public int Nivel { get; set; }

        /// <summary>
        /// Two objects are equal when they share idClasseProduto, whatever their text or flags; a
        /// null argument gives false.
        /// </summary>
        public bool Equals(ClasseProduto classe)
        {
            return classe != null && classe.idClasseProduto == this.idClasseProduto;
        }

        /// <summary>
        /// Hashes only the id, so the hash agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return idClasseProduto.GetHashCode();
        }

        public override string ToString()
        {
            return descricao;
        }
    }
}
