/*
 * Reads every row of CROQUIAREAATUACAOUSUARIO asynchronously as Croquiareaatuacaousuario entities,
 * with the column list taken from the base class under alias C.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CroquiAreaAtuacaoUsuarioDAO : AbstractDAO<Croquiareaatuacaousuario>
    {
        #region Construtor

        public CroquiAreaAtuacaoUsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
              : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos


        #region Select

        /// <summary>
        /// Retorna Lista de areas de atuação dos usuarios
        /// </summary>
        public async Task<List<Croquiareaatuacaousuario>> GetListAsync()
        {
            // No filter or ORDER BY is applied, so the rows come in whatever order the database
            // returns them.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("C") + @"
                              FROM CROQUIAREAATUACAOUSUARIO C ";


                return await oSQL.OpenAsync<Croquiareaatuacaousuario>();
            }
        }
        #endregion

        #endregion
    }
}
