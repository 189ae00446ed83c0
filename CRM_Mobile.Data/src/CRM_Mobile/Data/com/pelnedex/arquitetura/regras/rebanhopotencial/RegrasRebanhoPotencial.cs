/*
 * Saves and deletes RebanhoPotencial records through RebanhoPotencialRepository. Each call is
 * wrapped in a (success, message) tuple, and any exception is logged through
 * DCUtils.EnviaInsights.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.rebanhopotencial
{
    public class RegrasRebanhoPotencial
    {

        public static Tuple<bool, string> SalvarOuAtualizar(RebanhoPotencial rebanhoPotencial)
        {
            try
            {
                // The result of Salvar is not checked; only an exception produces false, together
                // with the exception message.
                rebanhoPotencialDAO.Salvar(rebanhoPotencial);
                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }



        public static Tuple<bool, string> Excluir(long IDPropriedadeRebanhoPotencial)
        {
            try
            {
                bool response = rebanhoPotencialDAO.Excluir(IDPropriedadeRebanhoPotencial);
                // A false from the repository means nothing was deleted, and it is reported as
                // (false, "Registro não encontrado").
                string message = response == true ? null : "Registro não encontrado";
                return new Tuple<bool, string>(response, message);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir de RebanhoPotencialRepository");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// The field is declared after the methods, but as a static field initializer it is set
        /// before the methods first read it.
        /// </summary>
        private static RebanhoPotencialRepository rebanhoPotencialDAO = RebanhoPotencialRepository.Instance;
    }
}
