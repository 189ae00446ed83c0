using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PIVO")]
    public class Pivo : SyncEntity
    {
        [Key] [Column("IDPIVO")]
        public long IDPivo { get; set; }
        [Column("MARCA")]
        public string Marca { get; set; }
        /// <summary>The pivot's name, its irrigated area, the site it stands on, whether it is the producer's own, and its type.</summary>
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("AREA")]
        public decimal? Area { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("PROPRIO")]
        public bool? Proprio { get; set; }
        [Column("TIPO")]
        public string Tipo { get; set; }
        [NotMapped]
        public TipoDePivo Pivotipo => new TipoDePivo { Nome = Tipo };

        /// <summary>The type of a pivot (as "Centrais - Área efetiva 85%").</summary>
        public class TipoDePivo
        {
            public string Nome { get; set; }
        }
    }
}
