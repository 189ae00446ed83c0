/*
 * Persists a corrective action through the shared AcaoCorretivaRepository singleton and returns
 * the outcome as a (success, message) tuple instead of letting exceptions escape. Any exception
 * thrown by the repository is reported through DCUtils.EnviaInsights, and its message is returned
 * with false.
 */
using System;
using SQLite;
using com.pelnedex.crm.domain.acaocorretiva;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.acaocorretiva;

namespace com.pelnedex.crm.arquitetura.regras.acaocorretiva
{
    /// <summary>
    /// Rules for corrective actions; only the stored path is supported and the in-memory path
    /// returns false with a message.
    /// </summary>
    public class RegraAcaoCorretiva
    {
         /// <summary>
         /// One repository instance is taken when the class is first used and shared by every call.
         /// </summary>
         static AcaoCorretivaRepository acaoCorretivaRep = AcaoCorretivaRepository.Instance;

        public static Tuple<bool, string> SalvarOuAtualizar(AcaoCorretiva acaoCorretiva, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    acaoCorretivaRep.InsertOrUpdateAcaoCorretiva(acaoCorretiva);
                }
                else
                {
                    return new Tuple<bool, string>(false, "Ainda não implementado");
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
            // Reached only when the stored save completes without throwing; a null message marks
            // success.
            return new Tuple<bool, string>(true, null);
        }
    }
}
