using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using System;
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

        /// <summary>
        /// Whether the user's licence is to be checked now. False while there is no contract or its
        /// initial tolerance lasts (today before DataToleranciaInicial); a RegraNegocioException
        /// ("code|message") when the device has not reached the central (no finished sync) for more
        /// than the contract's TempoSemContatoComACentral days; true otherwise.
        /// </summary>
        public bool ValidaDataToleranciaInicialETempoSemContatoComACentral(UsuarioContratado usuarioContratado, long usuarioID)
        {
            if (usuarioContratado == null)
                return false;
            var Hoje = Contexto.Instance.DataHoraAtual;
            if (usuarioContratado.DataToleranciaInicial.HasValue && Hoje.Date < usuarioContratado.DataToleranciaInicial.Value.Date)
                return false;
            if (usuarioContratado.TempoSemContatoComACentral.HasValue)
            {
                var UltimoContato = Task.Run(() => new DCLogStateDAO().GetUltimaDataHoraFimAsync()).GetAwaiter().GetResult();
                if (!UltimoContato.HasValue || (Hoje - UltimoContato.Value).TotalDays > usuarioContratado.TempoSemContatoComACentral.Value)
                    throw new RegraNegocioException("USUARIOCONTRATADO|" + string.Format("O usuário {0} está há mais de {1} dias sem contato com a central. Sincronize para continuar.", usuarioID, usuarioContratado.TempoSemContatoComACentral.Value));
            }
            return true;
        }
    }
}
