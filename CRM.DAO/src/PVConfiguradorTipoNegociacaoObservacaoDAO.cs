/*
 * Reads PVCONFIGURADORTIPONEGOCIACAOOBSERVACAO rows, either all rows of one configurator through
 * its own query or a single row by key through the base class's generic lookup, in sync and async
 * form.
 */
using System;
using System.Collections.Generic;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVConfiguradorTipoNegociacaoObservacaoDAO : AbstractDAO<PVConfiguradorTipoNegociacaoObservacao>
    {
        public PVConfiguradorTipoNegociacaoObservacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller)
        {

        }

        public List<PVConfiguradorTipoNegociacaoObservacao> GetListObservacaoByIDPVConfiguradorTipoNegociacao(long IDPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list is produced by GetStringPersistableAttributes with alias C, so
                // the selected columns follow the entity's persisted attributes rather than a
                // fixed list here.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM PVCONFIGURADORTIPONEGOCIACAOOBSERVACAO C
                              WHERE IDPVCONFIGURADORTIPONEGOCIACAO = @ID ";

                oSQL.ParamByName["ID"] = IDPVConfiguradorTipoNegociacao;

                return oSQL.Open<PVConfiguradorTipoNegociacaoObservacao>();
            }
        }

        public PVConfiguradorTipoNegociacaoObservacao GetPVConfiguradorTipoNegociacaoObservacao(long IDPVConfiguradorTipoNegociacaoObservacao)
        {
            // Delegates the single-row read by key entirely to AbstractDAO.GetGeneric.
            return base.GetGeneric(IDPVConfiguradorTipoNegociacaoObservacao);
        }
        /// <summary>
        /// Same key lookup as the sync method, awaited through the base GetGenericAsync.
        /// </summary>
        public async Task<PVConfiguradorTipoNegociacaoObservacao> GetPVConfiguradorTipoNegociacaoObservacaoAsync(long IDPVConfiguradorTipoNegociacaoObservacao)
        {
            return await GetGenericAsync(IDPVConfiguradorTipoNegociacaoObservacao);
        }

    }
}
