/*
 * Returns the active cooperative banks through one lazily created shared instance. A null ATIVO
 * counts as inactive, because COALESCE defaults it to 0.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.banco;
using System.Collections.Generic; 
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.bancocooperativa
{
    public class BancoCooperativaRepository : Repository
    {
        private static BancoCooperativaRepository _Instance;

        /// <summary>
        /// Created on first use, then reused.
        /// </summary>
        public static BancoCooperativaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new BancoCooperativaRepository();
                }
                return _Instance;
            }
        }

        public async Task<List<BancoCooperativa>> findBancoCooperativasAsync()
        {
            // DISTINCT collapses rows whose selected columns are all identical.
            return await SelectAsync<BancoCooperativa>(@"SELECT DISTINCT IDBANCOCOOPERATIVA, CODIGO, DESCRICAO, NOMEFANTASIA, ATIVO FROM BANCOCOOPERATIVA WHERE COALESCE(ATIVO,0) = 1");
        }
    }
}
