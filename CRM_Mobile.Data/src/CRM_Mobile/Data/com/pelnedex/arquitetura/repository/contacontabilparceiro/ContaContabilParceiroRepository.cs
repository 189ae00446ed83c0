/*
 * Reads and deletes partner accounting-account rows in CONTACONTABILPARCEIRO through one shared
 * repository instance obtained from Instance. Lookups filter by the partner ID, deletions by the
 * row's own ID, and both go through the inherited Select and Delete helpers.
 */
using System.Collections.Generic;
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.contacontabilparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.contaContabilParceiro;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.utils;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.contacontabilparceiro
{
    public class ContaContabilParceiroRepository : Repository<ContaContabilParceiro>, IContaContabilParceiroRepository, IRepository<ContaContabilParceiro>
    {
        private static ContaContabilParceiroRepository _Instance;

        /// <summary>
        /// Built lazily on the first read and then reused for every later call.
        /// </summary>
        public static ContaContabilParceiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ContaContabilParceiroRepository();
                }
                return _Instance;
            }
        }

        public bool DeleteContaContabilParceiro(long idContaContabilParceiro)
        {


            // Removes by the primary key column, passing the table name, key column and ID value
            // to the inherited helper.
            this.Delete("CONTACONTABILPARCEIRO", "IDCONTACONTABILPARCEIRO", idContaContabilParceiro);
            return true;
        }

        public List<ContaContabilParceiro> FindContaContabilParceiro(long idParceiro)
        {

            // The single partner ID fills the one ? marker in the WHERE clause, so a partner
            // without rows yields no entities.
            object[] param = { idParceiro };

            return Select<ContaContabilParceiro>(@"SELECT 
                                    CO.IDCONTACONTABILPARCEIRO,
                                    CO.IDCONTACONTABIL,
                                    CO.IDPARCEIRO,
                                    CO.ANO,
                                    CO.VALOR                                    
                            FROM CONTACONTABILPARCEIRO CO
                            WHERE CO.IDPARCEIRO = ?", param);
        }
    }
}
