using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Viagem: the reads and writes the screens make, through ViagemDAO.
    /// </summary>
    public partial class ViagemBO
    {
        private readonly ViagemDAO ViagemDAO;

        public ViagemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ViagemDAO = new ViagemDAO(TransactionDB, Controller);
        }

        public Task<List<Viagem>> GetViagensComDespesasSemAnexoObrigatorioAsync(bool filtraUsuario = true, bool filtraDataSaida = true, bool dataChegadaIsNull = true)
        {
            return ViagemDAO.GetViagensComDespesasSemAnexoObrigatorioAsync(filtraUsuario, filtraDataSaida, dataChegadaIsNull);
        }

        /// <summary>
        /// The same trips under the names the main menu gives: notificaTodosUsuarios takes every
        /// user's trips (not only the session user's), comparaDataMaior only trips that left in the
        /// last 30 days, retornarQuantASerSincronizada only trips still open (no arrival yet), whose
        /// expenses are still to be sent.
        /// </summary>
        public Task<List<Viagem>> GetViagensComDespesasSemAnexoObrigatorioAsync(bool? notificaTodosUsuarios, bool retornarQuantASerSincronizada = false, bool comparaDataMaior = false)
        {
            return ViagemDAO.GetViagensComDespesasSemAnexoObrigatorioAsync(!(notificaTodosUsuarios ?? false), comparaDataMaior, retornarQuantASerSincronizada);
        }
    }
}
