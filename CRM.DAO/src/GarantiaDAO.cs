/*
 * Reads Garantia rows by key or by IDParceiro, and removes them by key. Both partner lookups share
 * PrepareSQL, which sets a fixed column list and binds IDParceiro as a parameter. They differ only
 * in opening the query synchronously or asynchronously. Single reads and removal go through
 * AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class GarantiaDAO : AbstractDAO<Garantia>
    {
        public GarantiaDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null,
               DralaTraController Controller = null)
               : base(TransactionDB, Controller)
        { }

        public async Task<Garantia> GetAsync(long IDGarantia)
        {
            return await GetGenericAsync(IDGarantia);
        }
        public List<Garantia> GetGarantiasPorIdParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Returns every guarantee of the partner as a list, which may be empty.
                PrepareSQL(oSQL, IDParceiro);
                return oSQL.Open<Garantia>();
            }
        }

        public async Task<List<Garantia>> GetGarantiasPorIdParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQL(oSQL, IDParceiro);
                return await oSQL.OpenAsync<Garantia>(false);
            }
        }

        private void PrepareSQL(ISQLQuery oSQL, long IdParceiro)
        {
            // Columns are listed explicitly, so a column added to GARANTIA is not read until it is
            // also added here.
            oSQL.SQL = @"SELECT IDGARANTIA, 
                                    DESCRICAO, 
                                    ESPECIE, 
                                    DATAVENCIMENTO, 
                                    QUANTIDADE, 
                                    VALOR, 
                                    OBSERVACAO, 
                                    COMARCA, 
                                    NUMEROREGISTRO, 
                                    LIVRO, 
                                    FOLHA, 
                                    DATAREGISTRO, 
                                    DOCUMENTO, 
                                    IDPARCEIRO
                               FROM GARANTIA
                              WHERE IDPARCEIRO = @IDPARCEIRO";
            oSQL.ParamByName["IDPARCEIRO"] = IdParceiro;
        }

        public void Remover(long IDGarantia)
        {
            Remove(IDGarantia);
        }
    }
}
