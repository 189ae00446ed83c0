using System;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    /// <summary>
    /// One condition of the partner searches, written for a table alias. Its value is bound as a
    /// JSON text (JsonrizeWithoutSearch): a JSON list for an id filter, a JSON string for a name
    /// filter. The text carries exactly one "?".
    /// </summary>
    public class ParceiroFiltro
    {
        private readonly Func<string, string> condicao;
        private readonly string aliasPadrao;

        public ParceiroFiltro(Func<string, string> condicao, string aliasPadrao)
        {
            this.condicao = condicao;
            this.aliasPadrao = aliasPadrao;
        }

        /// <summary>
        /// The condition written for the given alias of the PARCEIRO table.
        /// </summary>
        public string getSQLCondicoes(string alias)
        {
            return condicao(alias);
        }

        public override string ToString()
        {
            return condicao(aliasPadrao);
        }
    }
}
