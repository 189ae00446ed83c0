/*
 * Keeps MaquinaSuportaMonitor records in MaquinaSuportaMonitorController's static list. After each
 * save or delete it re-saves the owning machine. That step looks the machine up in
 * RegraParceiro.parceiro.listMaquina, so a partner must already be loaded. Exceptions are sent to
 * DCUtils.EnviaInsights and returned as (false, message).
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using System;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina
{
    public class RegraMaquinaSuportaMonitor
    {
        private static MaquinaSuportaMonitorRepository maquinaSuportaMonitorDAO = MaquinaSuportaMonitorRepository.Instance;

        public static Tuple<bool, string> SalvarOuAtualizar(MaquinaSuportaMonitor maquinaSuportaMonitor, bool emMemoria = false)
        {
            try
            {
                // -1 means not yet stored: the record takes the next id from DralaTra under the
                // MAQUINASUPORTAMONITOR key and is appended, and the list is created if it is
                // null.
                if (maquinaSuportaMonitor.IDMaquinaSuportaMonitor == -1)
                {
                    maquinaSuportaMonitor.IDMaquinaSuportaMonitor = DralaTra.getInstance().getNextID("MAQUINASUPORTAMONITOR");
                    if (MaquinaSuportaMonitorController.listmaquinaSuportaMonitor == null)
                    {
                        MaquinaSuportaMonitorController.listmaquinaSuportaMonitor = new System.Collections.Generic.List<MaquinaSuportaMonitor>() { maquinaSuportaMonitor };
                    }
                    else
                    {
                        MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Add(maquinaSuportaMonitor);
                    }
                }
                else
                {
                    // The old entry with the same id is removed and the new object appended; if
                    // none matched, Remove gets null and the list only grows.
                    maquinaSuportaMonitor.alterado = true;
                    MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Remove(
                        MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Where(s => s.IDMaquinaSuportaMonitor == maquinaSuportaMonitor.IDMaquinaSuportaMonitor)
                        .FirstOrDefault());
                        MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Add(maquinaSuportaMonitor);
                        // Sorting builds a new list and assigns it back. Example: ids [3,5,7],
                        // editing 5 gives [3,7,5] after Add, then [3,5,7].
                        MaquinaSuportaMonitorController.listmaquinaSuportaMonitor = MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.OrderBy(s => s.IDMaquinaSuportaMonitor).ToList();
                }
                // Runs in both branches, so the owning machine is saved again even when only this
                // record changed.
                AtualizarMaquinaSuportaMonitor(maquinaSuportaMonitor);
            }
            catch (Exception exc)
            {
                DCUtils.EnviaInsights(exc, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, exc.Message);
            }
            return new Tuple<bool, string>(true, null);
        }

        private static void AtualizarMaquinaSuportaMonitor(MaquinaSuportaMonitor maquinaSuportaMonitor)
        {
            if (MaquinaSuportaMonitorController.listmaquinaSuportaMonitor != null)
            {
                // FirstOrDefault yields null when the partner has no machine with this IdMaquina,
                // and that null is passed on.
                var _maquina = RegraParceiro.parceiro.listMaquina.Where(s => s.idMaquina == maquinaSuportaMonitor.IdMaquina).FirstOrDefault();
                RegraMaquina.SalvarOuAtualizar(_maquina, false);
            }
        }

        public static Tuple<bool, string> Excluir(long IDMaquinaSuportaMonitor, bool emMemoria = false)
        {
            // Returned with false when the list is null and nothing is attempted.
            string erro = "Registro não encontrado";
            bool excluido = false;
            try
            {
                if (MaquinaSuportaMonitorController.listmaquinaSuportaMonitor != null)
                {
                    var horarioExcluir = MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Where(s => s.IDMaquinaSuportaMonitor == IDMaquinaSuportaMonitor).FirstOrDefault();
                    var listaBkp = MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.ToList();
                    excluido = maquinaSuportaMonitorDAO.Excluir(IDMaquinaSuportaMonitor);

                    // Removal from memory and the reported result follow this check on the copy,
                    // not the value the repository call returned.
                    excluido = listaBkp != null;
                    if (excluido)
                    {
                        MaquinaSuportaMonitorController.listmaquinaSuportaMonitor.Remove(horarioExcluir);
                    }
                    AtualizarMaquinaSuportaMonitor(horarioExcluir);

                }
            }
            catch (Exception exc)
            {
                DCUtils.EnviaInsights(exc, "Erro no método Excluir");
                return new Tuple<bool, string>(false, exc.Message);
            }
            return new Tuple<bool, string>(excluido, excluido ? null : erro);
        }
    }
}
