/*
 * Saves and deletes the plantel part of a RebanhoPotencial through
 * RebanhoPotencialPlantelRepository. SalvarOuAtualizar first saves through the plantel repository
 * and then hands the same object to RegrasRebanhoPotencial.SalvarOuAtualizar, so both saves run in
 * that order. Failures come back as (false, message) after being logged through
 * DCUtils.EnviaInsights.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.rebanhopotencial
{
    public class RegrasRebanhoPotencialPlantel
    {

        public static Tuple<bool, string> SalvarOuAtualizar(RebanhoPotencial rebanhoPotencial)
        {
            try
            {
                // The result of the plantel save is not checked. If the second save then fails,
                // this first save stays in place, since nothing in this method reverses it.
                rebanhoPotencialPlantelDAO.Salvar(rebanhoPotencial);
                // If this second save fails, its returned tuple is passed back to the caller.
                var resultado = RegrasRebanhoPotencial.SalvarOuAtualizar(rebanhoPotencial);
                if (resultado == null || !resultado.Item1)
                {
                    // A null tuple is mapped to (false, null), so the caller always receives a
                    // tuple.
                    return resultado ?? new Tuple<bool, string>(false, null);
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }

            return new Tuple<bool, string>(true, null);
        }


        public static Tuple<bool, string> Excluir(long IDRebanhoPotencial)
        {
            try
            {
                bool response = rebanhoPotencialPlantelDAO.Excluir(IDRebanhoPotencial);
                // A false from the repository means no row was removed, and it is reported as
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
        /// Shared plantel repository used by both methods; as a static initializer it is set before
        /// either method reads it.
        /// </summary>
        private static RebanhoPotencialPlantelRepository rebanhoPotencialPlantelDAO = RebanhoPotencialPlantelRepository.Instance;
    }
}
