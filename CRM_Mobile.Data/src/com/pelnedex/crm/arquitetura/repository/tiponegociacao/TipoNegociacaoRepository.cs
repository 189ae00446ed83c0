/*
 * Lists negotiation types for the current business group, optionally keeping only those with a
 * CFOP, and looks one up by id, through a lazily created shared repository instance.
 * findTipoNegociacao and findTipoNegociacaoValidandoCFOP read the PEDIDO_TIPONEGOCIACAO_VALIDACFOP
 * setting on every call and splice an extra condition into the WHERE clause, while
 * findTipoNegociacaoAsync never applies it. The methods differ in which columns they read, so the
 * same type can come back with different fields filled depending on the method used.
 */
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.tipodocumentocobranca;
using com.pelnedex.crm.domain.tipodocumentocobranca;
using com.pelnedex.crm.domain.tiponegociacao;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.tiponegociacao
{
    public class TipoNegociacaoRepository : Repository<TipoNegociacao>, ITipoNegociacaoRepository
    {
        private static TipoNegociacaoRepository _Instance;
        /// <summary>
        /// Created on first access and then shared by all callers.
        /// </summary>
        public static TipoNegociacaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TipoNegociacaoRepository();
                }
                return _Instance;
            }
        }
        public List<TipoNegociacao> findTipoNegociacao()
        {
            // A missing setting or a null value falls back to "0"; only the exact string "1" turns
            // on the CFOP filter, so a value such as "true" leaves it off.
            var validaCfop = com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.PEDIDO_TIPONEGOCIACAO_VALIDACFOP)?.valor ?? "0";

            // The optional condition ends with AND and the group test follows it, so the WHERE
            // clause stays valid both ways; COALESCE turns a NULL CFOP into an empty string, so
            // NULL and empty CFOPs are dropped alike, and a NULL ATIVO counts as active. No ORDER
            // BY is given.
            return Select<TipoNegociacao>(@"SELECT 
                                                      IDTIPONEGOCIACAO,
                                                      DESCRICAO,
                                                      CODIGO,
                                                      OBRIGAROBSERVACAO       
                                                      FROM TIPONEGOCIACAO
                                                WHERE " + (validaCfop == "1" ? " (COALESCE(TIPONEGOCIACAO.CFOP, '') <> '') AND " : "") +  //aplica o filtro caso a configuraçao de validar cfop esteja como 1
                                                  @"    IDGRUPOEMPRESARIAL = ? 
                                                AND COALESCE(ATIVO, 1) = 1", global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getIdGrupoEmpresarial());
        }

        /// <summary>
        /// Unlike the other list methods this ignores the CFOP setting and returns every active
        /// type of the group.
        /// </summary>
        public async Task<List<TipoNegociacao>> findTipoNegociacaoAsync()
        {
            return await SelectAsync<TipoNegociacao>(@"SELECT 
                                                      IDTIPONEGOCIACAO,
                                                      DESCRICAO,
                                                      CODIGO,
                                                      OBRIGAROBSERVACAO
                                                      FROM TIPONEGOCIACAO
                                                WHERE IDGRUPOEMPRESARIAL = ?
                                                AND COALESCE(ATIVO, 1) = 1",
                                                global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getIdGrupoEmpresarial());
        }

        public async Task<List<TipoNegociacao>> findTipoNegociacaoValidandoCFOP()
        {
            // Read synchronously before the query even though the method is async.
            var validaCfop = com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracao(global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.PEDIDO_TIPONEGOCIACAO_VALIDACFOP)?.valor ?? "0";

            // Same filter as findTipoNegociacao, but this query also reads
            // PERMITEDESCACRESCITENSPEDIDO.
            return await SelectAsync<TipoNegociacao>(@"SELECT 
                                                      IDTIPONEGOCIACAO,
                                                      DESCRICAO,
                                                      CODIGO,
                                                      OBRIGAROBSERVACAO,
                                                      PERMITEDESCACRESCITENSPEDIDO
                                                      FROM TIPONEGOCIACAO
                                                WHERE " + (validaCfop == "1" ? " (COALESCE(TIPONEGOCIACAO.CFOP, '') <> '') AND " : "") +  //aplica o filtro caso a configuraçao de validar cfop esteja como 1
                                                  @"    IDGRUPOEMPRESARIAL = ? 
                                                AND COALESCE(ATIVO, 1) = 1",
                                                global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getIdGrupoEmpresarial());
        }

        /// <summary>
        /// Matches on id only, so a type of another group or an inactive one is still returned;
        /// null when nothing matches. It reads the most columns of any method here, including
        /// IDGRUPOEMPRESARIAL and ATIVO.
        /// </summary>
        public TipoNegociacao GetPorID(long ID)
        {
            return Select<TipoNegociacao>(@"SELECT IDTIPONEGOCIACAO,
                                                   DESCRICAO,
                                                   CODIGO,
                                                   IDGRUPOEMPRESARIAL,
                                                   ATIVO,
                                                   OBRIGAROBSERVACAO,
                                                   PERMITEDESCACRESCITENSPEDIDO
                                              FROM TIPONEGOCIACAO
                                             WHERE IDTIPONEGOCIACAO = ?", ID)
                                             .FirstOrDefault();
        }
    }
}
