using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The contracted-users record (USUARIOCONTRATADO) with the CRM users it lists.
    /// </summary>
    public class UsuarioContratadoBO
    {
        private readonly UsuarioContratadoDAO UsuarioContratadoDAO;
        private readonly UsuarioContratadoUsuarioCRMDAO UsuarioContratadoUsuarioCRMDAO;

        public UsuarioContratadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            UsuarioContratadoDAO = new UsuarioContratadoDAO(TransactionDB, Controller, LimitResultados);
            UsuarioContratadoUsuarioCRMDAO = new UsuarioContratadoUsuarioCRMDAO(TransactionDB, Controller, LimitResultados);
        }

        /// <summary>
        /// The first contracted-users record, with its list of contracted CRM users loaded;
        /// null when there is none.
        /// </summary>
        public async Task<UsuarioContratado> GetFirstAsync()
        {
            var UsuarioContratado = await UsuarioContratadoDAO.GetFirstAsync();
            if (UsuarioContratado != null)
                UsuarioContratado.UsuarioContratadoUsuarioCRMList = await UsuarioContratadoUsuarioCRMDAO.GetListByUsuarioContratadoAsync(UsuarioContratado.IDUsuarioContratado);
            return UsuarioContratado;
        }
    }
}
