/*
 * Wraps two repository singletons, one for ControleSanitarioRebanho records and one for their
 * ItemContSanRebanho entries, so that each lookup, save or delete reports its outcome in a tuple
 * instead of throwing. Any exception is caught, sent to DCUtils.EnviaInsights and turned into a
 * false flag with the exception message. There is no in-memory mode here; every call goes straight
 * to a repository.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.controlesanitario;
using com.pelnedex.crm.domain.controlesanitario;

namespace com.pelnedex.crm.arquitetura.regras.controlesanitario {
    public class RegraControleSanitarioRebanho {
        
        private static ControleSanitarioRebanhoRepository controleSanitarioRebanhoDAO = ControleSanitarioRebanhoRepository.Instance;
        private static ItemContSanRebanhoRepository itemContSanRebanhoDAO = ItemContSanRebanhoRepository.Instance;

        /// <summary>
        /// Returns (record, true, null) when found, (null, false, "Registro não encontrado") when
        /// the repository gives null, or (null, false, message) on an exception.
        /// </summary>
        public static Tuple<ControleSanitarioRebanho, bool, String> GetPorID(long IDControleSanitarioRebanho) {
            try {
                var infoDoimovel = controleSanitarioRebanhoDAO.GetPorID(IDControleSanitarioRebanho);
                return new Tuple<ControleSanitarioRebanho, bool, String>(infoDoimovel, infoDoimovel != null, (infoDoimovel != null) ? null : "Registro não encontrado");
            } catch (Exception e) {
                DCUtils.EnviaInsights(e, "Erro no método GetPorID de ControleSanitarioRebanhoRepository");
                return new Tuple<ControleSanitarioRebanho, bool, String>(null, false, e.Message);
            }
        }

        /// <summary>
        /// Saving yields (true, null) whenever Salvar returns without throwing.
        /// </summary>
        public static Tuple<bool, String> SalvarOuAtualizar(ControleSanitarioRebanho controleSanitarioRebanho) {
            try {
                controleSanitarioRebanhoDAO.Salvar(controleSanitarioRebanho);
                return new Tuple<bool, string>(true, null);
            } catch (Exception e) {
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false , e.Message);
            }
        }

        /// <summary>
        /// A false result from the repository delete is reported as "Registro não encontrado".
        /// </summary>
        public static Tuple<bool, String> Excluir(long IDControleSanitarioRebanho) {
            try {
                bool result = controleSanitarioRebanhoDAO.Excluir(IDControleSanitarioRebanho);
                return new Tuple<bool, string>(result, result ? null : "Registro não encontrado");
            } catch (Exception e) {
                DCUtils.EnviaInsights(e, "Erro no método Excluir de ControleSanitarioRebanhoRepository");
                return new Tuple<bool, string>(false, e.Message);
            }
        }

        /// <summary>
        /// Saves one item through its own repository, as a separate call from the parent record's
        /// save.
        /// </summary>
        public static Tuple<bool, String> SalvarOuAtualizarItemContSanRebanho(ItemContSanRebanho itemContSanRebanho) {
            try {
                itemContSanRebanhoDAO.Salvar(itemContSanRebanho);
                return new Tuple<bool, string>(true, null);
            } catch (Exception e) {
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizarItemContSanRebanho");
                return new Tuple<bool, string>(false, e.Message);
            }
        }

        /// <summary>
        /// Mirrors Excluir for a single item: a false repository result becomes "Registro não
        /// encontrado", an exception becomes its message.
        /// </summary>
        public static Tuple<bool, String> ExcluirItemContSanRebanho(long IDItemContSanRebanho) {
            try {
                bool result = itemContSanRebanhoDAO.Excluir(IDItemContSanRebanho);
                return new Tuple<bool, string>(result, result ? null : "Registro não encontrado");
            } catch (Exception e) {
                DCUtils.EnviaInsights(e, "Erro no método ExcluirItemContSanRebanho de ControleSanitarioRebanhoRepository");
                return new Tuple<bool, string>(false, e.Message);
            }
        }
    }
}
