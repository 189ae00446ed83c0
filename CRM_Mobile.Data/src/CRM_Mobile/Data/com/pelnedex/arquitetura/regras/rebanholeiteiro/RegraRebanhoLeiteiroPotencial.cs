/*
 * Saves and loads RebanhoLeiteiroPotencial records through RebanhoLeiteiroPotencialRepository,
 * turning the repository's save outcome into a (success, message) tuple.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanholeiteiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanholeiteiro;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.rebanholeiteiro
{
    public class RegraRebanhoLeiteiroPotencial
    {
        private static RebanhoLeiteiroPotencialRepository rebanhoLeiteiroPotencialDAO = RebanhoLeiteiroPotencialRepository.Instance;

        public static Tuple<bool, string> SalvarOuAtualizar(RebanhoLeiteiroPotencial rebanhoLeiteiroPotencial)
        {
            try
            {
                // A false return from Salvar is turned into an exception, so the same catch logs
                // it and returns its text as the error message.
                if (!rebanhoLeiteiroPotencialDAO.Salvar(rebanhoLeiteiroPotencial))
                {
                    throw new Exception("Não foi possível salvar o Rebanho Leiteiro Potencial!");
                }
                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }

        }

        /// <summary>
        /// Passes straight through to the repository with no catch, so any exception reaches the
        /// caller.
        /// </summary>
        public static RebanhoLeiteiroPotencial BuscarPorIDRebanhoLeiteiro(long idRebanhoLeiteiro)
        {
            return rebanhoLeiteiroPotencialDAO.BuscarPorIDRebanhoLeiteiro(idRebanhoLeiteiro);
        }
    }
}
