/*
 * Reads per-user, per-expense spending limits from the USUARIODESPESA table and lists a user's
 * expense rows. The daily and monthly getters share one query builder that filters by user and
 * expense. They differ only in which column of the first matching row they return: Valor or
 * Valormensal. Each method opens its own query object through Contexto.Util within the DAO's
 * TransactionDB and disposes it when its using block ends.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Permission = CRM.Entidades.enums.Permission;

namespace CRM.DAO.dao
{
    public class UsuarioDespesaDAO : AbstractDAO<Usuariodespesa>
    {
        public UsuarioDespesaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Returns the Valor of the first row matching both IDs. If no row is found, the
        /// null-conditional leaves the result null instead of throwing.
        /// </summary>
        public decimal? GetLimiteDeGastoDiarioPorUsuarioEDespesa(long IDUsuario, long IDDespesa)
        {
            decimal? limite = null;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetLimiteDeGastoPorUsuarioEDespesa(IDUsuario, IDDespesa, oSQL);

                var obj = oSQL.OpenFirstOrDefault<Usuariodespesa>();

                limite = obj?.Valor;
            }

            return limite;
        }

        /// <summary>
        /// Runs the same lookup as the daily getter; only the column read from the row differs.
        /// </summary>
        public decimal? GetLimiteDeGastoMensalPorUsuarioEDespesa(long IDUsuario, long IDDespesa)
        {
            decimal? limite = null;

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetLimiteDeGastoPorUsuarioEDespesa(IDUsuario, IDDespesa, oSQL);

                var obj = oSQL.OpenFirstOrDefault<Usuariodespesa>();

                limite = obj?.Valormensal;
            }

            return limite;
        }

        /// <summary>
        /// Only writes the SQL text and both parameters into the caller's query object and does not
        /// run it, so the caller must open the query afterward. The column list comes from
        /// GetStringPersistableAttributes so the result maps onto Usuariodespesa.
        /// </summary>
        private void PrepareSQLGetLimiteDeGastoPorUsuarioEDespesa(long IDUsuario, long IDDespesa, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                            FROM USUARIODESPESA 
                           WHERE IDUSUARIO = @IDUSUARIO 
                             AND IDDESPESA = @IDDESPESA";

            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            oSQL.ParamByName["IDDESPESA"] = IDDespesa;
        }

        /// <summary>
        /// Returns every expense row of the user, with no ORDER BY, so the order is left to the
        /// database.
        /// </summary>
        public List<Usuariodespesa> GetListByIDUsuario(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                            FROM USUARIODESPESA 
                           WHERE IDUSUARIO = @IDUSUARIO ";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<Usuariodespesa>();
            }
        }
    }
}
