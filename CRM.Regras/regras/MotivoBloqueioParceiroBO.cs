using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Partners of the user blocked for one of the reasons the NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO
    /// setting names (0 registration, 1 default, 2 credit).
    /// </summary>
    public class MotivoBloqueioParceiroBO
    {
        private readonly ParceiroDAO ParceiroDAO;

        public MotivoBloqueioParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroDAO = new ParceiroDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The setting holds the reasons separated by commas or semicolons; a setting with no
        /// number in it means every reason.
        /// </summary>
        public Task<List<Parceiro>> GetListMotivoBloqueioParceiroAsync(string Motivos)
        {
            var lista = (Motivos ?? string.Empty)
                .Split(new[] { ',', ';', ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(m => long.TryParse(m.Trim(), out var valor) ? (long?)valor : null)
                .Where(m => m.HasValue).Select(m => m.Value).Distinct().ToArray();
            return ParceiroDAO.GetListBloqueadosDoUsuarioPorMotivoAsync(Contexto.Instance.IDUsuario, lista);
        }
    }
}
