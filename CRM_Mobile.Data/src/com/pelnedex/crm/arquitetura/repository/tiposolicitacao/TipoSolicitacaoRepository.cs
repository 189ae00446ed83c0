/*
 * Reads service request types from the TIPOSOLICITACAO table through one shared repository
 * instance. One method lists the active types of a business area and the other fetches a single
 * type by id. Both select the same column list with the same aliases, and the inherited
 * SelectAsync maps each row onto TipoSolicitacao. Neither method writes data, and the class keeps
 * no state besides the instance field.
 */
using com.pelnedex.crm.domain.solicitacao;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.tiposolicitacao
{
    /// <summary>
    /// Reads service request types (TIPOSOLICITACAO).
    /// </summary>
    public class TipoSolicitacaoRepository : Repository
    {
        /// <summary>
        /// Stays null until Instance is first read, then holds the object that every later caller
        /// receives.
        /// </summary>
        private static TipoSolicitacaoRepository _Instance;
        /// <summary>
        /// Callers reach the queries through this property rather than by constructing the class.
        /// </summary>
        public static TipoSolicitacaoRepository Instance
        {
            get
            {
                // The first read finds null and creates the instance. Every later read skips this
                // branch and reuses that object.
                if (_Instance == null)
                {
                    _Instance = new TipoSolicitacaoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The area id is the only value bound, and it fills the single placeholder in the WHERE
        /// clause.
        /// </summary>
        public async Task<List<TipoSolicitacao>> GetTipoSolicitacoesPorAreaNegocioAsync(long idAreaDeNegocio)
        {

            // Returns only active types of the given business area, in id order. A NULL ATIVO
            // counts as active. An area with no types gives an empty list.
            var SQL = @"SELECT TS.IDTIPOSOLICITACAO AS IDTIPOSOLICITACAO,
                                   TS.DESCRICAO AS DESCRICAO,
                                   TS.IDAREADENEGOCIO AS IDAREADENEGOCIO,
                                   TS.REQUERPESSOA AS REQUERPESSOA,
                                   TS.REQUERACAOCORRETIVA AS REQUERACAOCORRETIVA,
                                   TS.REQUERPECAMAQUINA AS REQUERPECAMAQUINA,
                                   TS.REQUERTIPOSERVICO AS REQUERTIPOSERVICO,
                                   TS.ATIVO AS ATIVO,
                                   TS.DATAHORACADASTRO AS DATAHORACADASTRO,
                                   TS.REQUERDADOSPRODUTO AS REQUERDADOSPRODUTO,

                                   TS.REQUERPARCEIRO AS REQUERPARCEIRO,
                                   TS.REQUERCONTATO AS REQUERCONTATO,
                                   TS.REQUERPRODUTOQTD AS REQUERPRODUTOQTD,
                                   TS.REQUERLOTE AS REQUERLOTE,
                                   TS.REQUERNFPEDIDO AS REQUERNFPEDIDO

                               FROM TIPOSOLICITACAO TS 
                               WHERE TS.IDAREADENEGOCIO = ? 
                                     AND COALESCE(TS.ATIVO, 1) = 1       
                              ORDER BY TS.IDTIPOSOLICITACAO";

            // Awaits the inherited SelectAsync and passes its list through unchanged, with no
            // extra filtering or sorting in memory.
            return await SelectAsync<TipoSolicitacao>(SQL, idAreaDeNegocio);
        }

        /// <summary>
        /// Repeats the column list of the area query, so a column added to one query should be
        /// added to the other. Otherwise objects from the two methods would be filled differently.
        /// </summary>
        public async Task<TipoSolicitacao> GetTipoSolicitacaoAsync(long idTipoSolicitacao)
        {

            // Looks the type up by id without the ATIVO filter, so an inactive type is still
            // returned. This differs from the list query above.
            var SQL = @"SELECT TS.IDTIPOSOLICITACAO AS IDTIPOSOLICITACAO,
                                   TS.DESCRICAO AS DESCRICAO,
                                   TS.IDAREADENEGOCIO AS IDAREADENEGOCIO,
                                   TS.REQUERPESSOA AS REQUERPESSOA,
                                   TS.REQUERACAOCORRETIVA AS REQUERACAOCORRETIVA,
                                   TS.REQUERPECAMAQUINA AS REQUERPECAMAQUINA,
                                   TS.REQUERTIPOSERVICO AS REQUERTIPOSERVICO,
                                   TS.ATIVO AS ATIVO,
                                   TS.DATAHORACADASTRO AS DATAHORACADASTRO,
                                   TS.REQUERDADOSPRODUTO AS REQUERDADOSPRODUTO,

                                   TS.REQUERPARCEIRO AS REQUERPARCEIRO,
                                   TS.REQUERCONTATO AS REQUERCONTATO,
                                   TS.REQUERPRODUTOQTD AS REQUERPRODUTOQTD,
                                   TS.REQUERLOTE AS REQUERLOTE,
                                   TS.REQUERNFPEDIDO AS REQUERNFPEDIDO

                               FROM TIPOSOLICITACAO TS WHERE TS.IDTIPOSOLICITACAO = ?";

            // Returns null when no type has this id.
            return (await SelectAsync<TipoSolicitacao>(SQL, idTipoSolicitacao)).FirstOrDefault();
        }


    }
    
}
