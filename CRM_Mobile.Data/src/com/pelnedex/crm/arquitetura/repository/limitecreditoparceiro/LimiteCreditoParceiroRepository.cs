/*
 * Finds a partner's current credit limit in LIMITECREDITOPARCEIRO. One shared instance is created
 * on first access.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.limitecreditoparceiro;
using System;
using System.Linq;
using System.Text;

namespace com.pelnedex.crm.arquitetura.repository.limitecreditoparceiro
{
    public class LimiteCreditoParceiroRepository : Repository
    {
        private static LimiteCreditoParceiroRepository _Instance;
        public static LimiteCreditoParceiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new LimiteCreditoParceiroRepository();

                return _Instance;
            }
        }

        public LimiteCreditoParceiro findLimiteCredito(long idParceiro)
        {
            // Only limits with no due date, or one not yet passed, are kept, and a null
            // VALORLIMITE is read as 0. Rows are sorted newest DATACADASTRO first, so
            // FirstOrDefault returns the newest valid limit, or null when none exists.
            String sql = new StringBuilder()
                .AppendLine("SELECT IDLIMITECREDITO,")
                .AppendLine("       COALESCE(VALORLIMITE, 0) AS VALORLIMITE,")
                .AppendLine("       VALORUTILIZADO")
                .AppendLine("  FROM LIMITECREDITOPARCEIRO")
                .AppendLine(" WHERE IDPARCEIRO = ? ")
                .AppendLine("   AND COALESCE(DATAVENCIMENTO, CURRENT_DATE) >= CURRENT_DATE")
                .AppendLine(" ORDER BY DATACADASTRO DESC")
                .ToString();

            return Select<LimiteCreditoParceiro>(sql, idParceiro)
                      .FirstOrDefault();
        }
    }
}
