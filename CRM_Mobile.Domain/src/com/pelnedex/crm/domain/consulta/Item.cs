/*
 * Generic lookup entry with a code, a description, an optional value and id, and an untyped
 * payload; ToString shows the description.
 */
using System;
using SQLite;


namespace com.pelnedex.crm.domain.consulta
{
    public class Item
    {
        [Column("VALOR")]
        public  Nullable<decimal> valor { get; set; }

        /// <summary>
        /// A public field, not a property, with no Column attribute.
        /// </summary>
        public  Nullable<decimal> valorAux;
        [Column("CODIGO")]
        public int codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        public object objeto { get; set; }

        public override string ToString()
        {
            return descricao;
        }

        /// <summary>
        /// Defaults to -1, not null, even though the type allows null.
        /// </summary>
        [Column("ID")]
        public Nullable<long> id { get; set; } = -1;
    }
}
