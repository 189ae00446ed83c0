/*
 * Builds id-and-description lists for a selector: the string key picks the repository, and each
 * returned row is copied into an ItemSeletor.
 */
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.tipoatendimento;
using SQLite;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public class DCSeletor
    {
        /// <summary>
        /// Both repositories come from their static Instance properties when each DCSeletor is
        /// constructed.
        /// </summary>
        private ITipoAtendimentoRepository repTipoAtendimento = TipoAtendimentoRepository.Instance;
        private IParceiroRepository parceiroDao = ParceiroRepository.Instance;

        /// <summary>
        /// An unknown key returns an empty list rather than throwing.
        /// </summary>
        public List<ItemSeletor> GetLista(string chave)
        {
            var it = new List<ItemSeletor>();

            switch (chave)
            {
                case "tipo_atendimento":
                    // Each row's idTipoAtendimento and descricao become one item, kept in the
                    // order the repository returns them.
                    foreach (var data in repTipoAtendimento.findTipoAtendimento())
                    {
                        it.Add(new ItemSeletor { Id = data.idTipoAtendimento, Descricao = data.descricao });
                    }

                    break;
                case "produtor":
                    // The arguments are passed as-is to the repository query of the user's
                    // partners.
                    foreach (var data in parceiroDao.findParceirosDoUsuario(null, "", true, false, 0))
                    {
                        // idParceiro becomes the item Id, and the list keeps the repository's
                        // order.
                        it.Add(new ItemSeletor { Id = data.idParceiro, Descricao = data.descricao });
                    }

                    break;
            }

            // A new list is built on each call, so a caller may change it without affecting later
            // calls.
            return it;
        }
    }
}
