/*
 * Lists the active SITUACAOBEM rows (IDSITUACAOBEM, DESCRICAO) for the group id from
 * MobileContext, through one shared instance that is created the first time it is read.
 */
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.situacaobem;
using com.pelnedex.crm.domain.situacaobem;

namespace com.pelnedex.crm.arquitetura.repository.situacaobem
{
    public class SituacaoBemRepository : Repository, ISituacaoBemRepository
    {
        private static SituacaoBemRepository _Instance;

        public static SituacaoBemRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SituacaoBemRepository();
                }
                return _Instance;
            }
        }

        public List<SituacaoBem> Select()
        {
            var sql = @"SELECT IDSITUACAOBEM, 
                                                DESCRICAO
                                           FROM SITUACAOBEM
                                          WHERE IDGRUPOEMPRESARIAL = ? 
                                            AND ATIVO = 1 ";

            // The group id fills the single ? placeholder, so only rows with ATIVO = 1 for that
            // group match; the ORDER BY DESCRICAO clause goes in as its own argument rather than
            // in the query text.
            return Select<SituacaoBem>(sql, MobileContext.Instance.getIdGrupoEmpresarial(), @" ORDER BY DESCRICAO");
        }
    }
}
