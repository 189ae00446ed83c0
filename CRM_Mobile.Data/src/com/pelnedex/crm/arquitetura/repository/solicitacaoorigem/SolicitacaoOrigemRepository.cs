/*
 * Loads the active origins a solicitação can have from SOLICITACAOORIGEM, sorted by description,
 * through one lazily created shared repository instance.
 */
using com.pelnedex.crm.domain.solicitacaoorigem;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaoorigem
{
    public class SolicitacaoOrigemRepository : Repository
    {
        #region Propriedades
        private static SolicitacaoOrigemRepository _Instance;
        public static SolicitacaoOrigemRepository Instance { get { _Instance = (_Instance == null) ? new SolicitacaoOrigemRepository() : _Instance; return _Instance; } }
        #endregion Propriedades

        #region Métodos
        /// <summary>
        /// Only rows with ATIVO = 1 are returned, so inactive origins never appear; the list may be
        /// empty.
        /// </summary>
        public async Task<List<SolicitacaoOrigem>> GetSolicitacaoOrigensAsync()
        {
            string sSQL = @"SELECT S.IDSOLICITACAOORIGEM,
                                 S.DESCRICAO,
                                 S.DATAHORACADASTRO,
                                 S.ATIVO
                               FROM SOLICITACAOORIGEM S
                               WHERE S.ATIVO = 1
                              ORDER BY S.DESCRICAO";

            return await SelectAsync<SolicitacaoOrigem>(sSQL);
        }

        #endregion Métodos
    }
}
