using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INCOMPATIBILIDADEPRODUTO")]
    public class IncompatibilidadeProduto : SyncEntity, IEqualityComparer<IncompatibilidadeProduto>
    {
        [Key] [Column("IDINCOMPATIBILIDADEPRODUTO")]
        public long IDIncompatibilidadeProduto { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("IDPRODUTO1")]
        public long? Idproduto1 { get; set; }
        [Column("IDPRODUTO2")]
        public long? Idproduto2 { get; set; }

        /// <summary>
        /// Two rows are the same incompatibility when they pair the same two products, in either
        /// order.
        /// </summary>
        public bool Equals(IncompatibilidadeProduto x, IncompatibilidadeProduto y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return (x.Idproduto1 == y.Idproduto1 && x.Idproduto2 == y.Idproduto2)
                || (x.Idproduto1 == y.Idproduto2 && x.Idproduto2 == y.Idproduto1);
        }

        public int GetHashCode(IncompatibilidadeProduto obj)
        {
            if (obj == null)
                return 0;
            long a = obj.Idproduto1 ?? 0, b = obj.Idproduto2 ?? 0;
            return HashCode.Combine(Math.Min(a, b), Math.Max(a, b));
        }
    }
}
