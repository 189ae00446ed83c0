/*
 * Maps one row through explicit Column names with no PrimaryKey attribute, tied to
 * IDOportunidadeProbabilidadeDeFechamento; DescricaoProbablididadeFechamento, Inicio and Termino
 * have no Column attribute and map under their property names.
 */
using SQLite;
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade
{
    public class OportunidadeTermometro
    {
        [Column("IDOPORTUNIDADETERMOMETRO")]
        public long IDOportunidadeTermometro { get; set; }

        [Column("CODIGO")]
        public int Codigo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO")]
        public long IDOportunidadeProbabilidadeDeFechamento { get; set; }

        [Column("DATAALTERACAO")]
        public DateTime? Dataalteracao { get; set; }

        public string DescricaoProbablididadeFechamento { get; set; }
        /// <summary>
        /// Inicio and Termino are decimals, and nothing here checks that Inicio does not exceed
        /// Termino.
        /// </summary>
        public decimal Inicio { get; set; }

        public decimal Termino { get; set; }
    }
}
