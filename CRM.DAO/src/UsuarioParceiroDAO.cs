/*
 * Reads user-partner links from USUARIOPARCEIRO, keeping only links whose user is active
 * (USUARIO.ATIVO = 1). One asynchronous method filters by partner and one synchronous method
 * filters by user. Both prefix the column list with the UP alias, so only USUARIOPARCEIRO columns
 * are selected from the join.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UsuarioParceiroDAO : AbstractDAO<Usuarioparceiro>
    {
        public UsuarioParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// The query object stays inside the using block until the awaited OpenAsync completes, so
        /// it is disposed only after the rows are read.
        /// </summary>
        public async Task<List<Usuarioparceiro>> GetListByIDParceiroAsync(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("UP") + @"
                              FROM USUARIOPARCEIRO UP 
                              INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                              WHERE UP.IDPARCEIRO = @IDPARCEIRO
                              AND U.ATIVO = 1";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<Usuarioparceiro>();
            }
        }

        /// <summary>
        /// Links of an inactive user are left out, so an inactive user gets no rows even when links
        /// exist.
        /// </summary>
        public List<Usuarioparceiro> GetListByIDUsuario(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("UP") + @"
                              FROM USUARIOPARCEIRO UP 
                              INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                              WHERE UP.IDUSUARIO = @IDUSUARIO
                              AND U.ATIVO = 1";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<Usuarioparceiro>();
            }
        }
    }
}
