/*
 * Holds a Solicitacao origin entry with id defaulting to -1, description, creation time and active
 * flag; ToString returns the description.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.solicitacaoorigem
{
    public class SolicitacaoOrigem
    {
        public long IDSolicitacaoOrigem { get; set; } = -1;

        public string Descricao { get; set; }

        public DateTime DataHoraCadastro { get; set; }

        public Boolean Ativo { get; set; }


        public override string ToString()
        {
            return Descricao;
        }
    }
}
