/*
 * Lists the active equipment applications, either those linked to one product or all of them, as a
 * singleton repository over the shared Repository query helpers. A row counts as active when ATIVO
 * is 1 or NULL.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.aplicacaoequipamento;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.aplicacaoequipamento
{
    public class AplicacaoEquipamentoRepository : Repository
    {
        static AplicacaoEquipamentoRepository _Instance = null;
        public static AplicacaoEquipamentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new AplicacaoEquipamentoRepository();

                return _Instance;
            }
        }

		/// <summary>
		/// The product id is a long, so it is written straight into the SQL text. The join through
		/// PRODUTOAPLICACAOEQUIPAMENTO keeps only applications linked to that product. With no
		/// matches the result is whatever SelectAsync returns for zero rows.
		/// </summary>
		public async Task<List<AplicacaoEquipamento>> GetAplicacoesEquipamentoPorProdutoAsync(long idProduto)
		{
			var query = $@"SELECT AE.IDAPLICACAOEQUIPAMENTO,
                                   AE.DESCRICAO
                             FROM APLICACAOEQUIPAMENTO AE
                             JOIN PRODUTOAPLICACAOEQUIPAMENTO P ON P.IDAPLICACAOEQUIPAMENTO = AE.IDAPLICACAOEQUIPAMENTO
                            WHERE (P.IDPRODUTO = {idProduto})
                             AND (AE.ATIVO = 1 OR AE.ATIVO IS NULL)";

			return await SelectAsync<AplicacaoEquipamento>(query, null);
		}


        /// <summary>
        /// A machine with no product has no product applications: an empty list.
        /// </summary>
        public async Task<List<AplicacaoEquipamento>> GetAplicacoesEquipamentoPorProdutoAsync(long? idProduto)
        {
            return idProduto.HasValue ? await GetAplicacoesEquipamentoPorProdutoAsync(idProduto.Value) : new List<AplicacaoEquipamento>();
        }

        /// <summary>
        /// Uses the same active filter as the per-product query, with no product join, sorted by
        /// id.
        /// </summary>
        public async Task<List<AplicacaoEquipamento>> GetAplicacoesEquipamentoAsync()
        {
            var query = @"SELECT AE.IDAPLICACAOEQUIPAMENTO,
                                   AE.DESCRICAO
                             FROM APLICACAOEQUIPAMENTO AE
                            WHERE (AE.ATIVO = 1 OR AE.ATIVO IS NULL)
                            ORDER BY AE.IDAPLICACAOEQUIPAMENTO";

            return await SelectAsync<AplicacaoEquipamento>(query, null);
        }
    }
}
