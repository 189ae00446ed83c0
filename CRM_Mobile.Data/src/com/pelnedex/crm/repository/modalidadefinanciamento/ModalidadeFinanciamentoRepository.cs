/*
 * Reads the financing modalities of the current business group from MODALIDADEFINANCIAMENTO, as a
 * synchronous and an asynchronous method running the same SQL. The group id comes from
 * MobileContext at each call, and COALESCE treats a null ATIVO as active.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.modalidadefinanciamento;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.repository.modalidadefinanciamento
{
    public class ModalidadeFinanciamentoRepository : Repository
    {
        /// <summary>
        /// Created on the first read of Instance and reused for every later read.
        /// </summary>
        private static ModalidadeFinanciamentoRepository _Instance;
        public static ModalidadeFinanciamentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ModalidadeFinanciamentoRepository();
                return _Instance;
            }
        }

        /// <summary>
        /// Despite its name, returns financing modalities; its query matches
        /// findModalidadeFinanciamentoAsync, and the ? placeholder is bound to the current group
        /// id.
        /// </summary>
        public List<ModalidadeFinanciamento> findTipoNegociacao()
        {
            return
                    Select<ModalidadeFinanciamento>(@"SELECT 
                                                      IDMODALIDADEFINANCIAMENTO,
                                                      DESCRICAO,
                                                      CODIGO
                                                      FROM MODALIDADEFINANCIAMENTO
                                                WHERE IDGRUPOEMPRESARIAL = ?
                                                AND COALESCE(ATIVO, 1) = 1", MobileContext.Instance.getIdGrupoEmpresarial());
        }

        /// <summary>
        /// Asynchronous form of the query above, with the same columns, group filter and active
        /// rule.
        /// </summary>
        public async Task<List<ModalidadeFinanciamento>> findModalidadeFinanciamentoAsync()
        {
            return
                    await SelectAsync<ModalidadeFinanciamento>(@"SELECT 
                                                      IDMODALIDADEFINANCIAMENTO,
                                                      DESCRICAO,
                                                      CODIGO
                                                      FROM MODALIDADEFINANCIAMENTO
                                                WHERE IDGRUPOEMPRESARIAL = ?
                                                AND COALESCE(ATIVO, 1) = 1", MobileContext.Instance.getIdGrupoEmpresarial());
        }
    }
}
