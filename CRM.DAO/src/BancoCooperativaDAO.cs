/*
 * Reads bank or cooperative rows from BANCOCOOPERATIVA, returning only rows whose ATIVO is 1. Each
 * method opens its own query object on the DAO's TransactionDB and disposes it once the list is
 * returned.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class BancoCooperativaDAO : AbstractDAO<BancoCooperativa>
    {
        #region Construtor
        public BancoCooperativaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }
        #endregion

        public List<BancoCooperativa> GetListAtivos()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // COALESCE turns a null ATIVO into 0, so only rows explicitly flagged 1 are
                // returned.
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()}
                                FROM BANCOCOOPERATIVA
                               WHERE COALESCE(ATIVO, 0) = 1";

                return oSQL.Open<BancoCooperativa>();
            }
        }

        public List<BancoCooperativa> GetListBancos()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Adds a display column aliased DESCRICAO, built as CODIGO, ' - ', DESCRICAO, so
                // code 001 with description Central gives '001 - Central'. Under standard SQL
                // concatenation, a null in either part makes the whole value null.
                oSQL.SQL =
                    $@"SELECT {GetStringPersistableAttributes()},
                                     CODIGO ||' - '|| DESCRICAO AS DESCRICAO
                                FROM BANCOCOOPERATIVA
                               WHERE COALESCE(ATIVO, 0) = 1";

                return oSQL.Open<BancoCooperativa>();
            }
        }
    }
}
