/*
 * Answers whether a request has a corrective action linked to it by counting rows in
 * ACAOCORRETIVASOLICITACAO. Callers reach it through one lazily created shared instance that later
 * reads reuse.
 */
using SQLite;

using com.pelnedex.crm.arquitetura.repository;
 
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;
using com.pelnedex.crm.arquitetura.cm.geral;
namespace com.pelnedex.crm.arquitetura.repository.acaocorretivasolicitacao
{
    public class AcaoCorretivaSolicitacao : Repository
    {
        private static AcaoCorretivaSolicitacao _Instance;
        public static AcaoCorretivaSolicitacao Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AcaoCorretivaSolicitacao();
                }

                return _Instance;
            }

        }

        ///<summary>
        /// Função que verifica se existe uma ação corretiva vinculada à solicitação.
        /// IDSolicitacao
        /// </summary>    
        public bool ExisteAcaoCorretivaSolicitacao(long IDSolicitacao)
        {
            // An id of -1 is answered with false without querying the database.
            if (IDSolicitacao == -1)
            {
                return false;
            }
            else
            {
                // COUNT(1) yields exactly one row, read as a decimal. Any count above zero means a
                // link exists.
                return base.ExecuteScalar<decimal>("SELECT COUNT(1) FROM ACAOCORRETIVASOLICITACAO WHERE IDSOLICITACAO = ?", IDSolicitacao) > 0;
            }
        }
    }
}
