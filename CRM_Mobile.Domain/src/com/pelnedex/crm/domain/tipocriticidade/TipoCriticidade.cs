/*
 * Maps one criticality-type row with id defaulting to -1, description, active flag and creation
 * time; ToString returns the description.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.tipocriticidade
{
    public class TipoCriticidade
    {
        [ColumnAttribute("IDTIPOCRITICIDADE")]
        public long IDTipoCriticidade { get; set; } = -1;

        [ColumnAttribute("DESCRICAO")]
        public string Descricao { get; set; }

        [ColumnAttribute("ATIVO")]
        public bool Ativo { get; set; }


        /// <summary>
        /// Left unset, DataHoraCadastro is DateTime.MinValue since it is not nullable.
        /// </summary>
        [ColumnAttribute("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }


        public override string ToString()
        {
            return Descricao;
        }

    }
}
