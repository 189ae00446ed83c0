using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;


namespace CRM.DAO.dao
{
    public class TipoOperacaoDAO : AbstractDAO<TipoOperacao>
    {
        #region Construtores
        /// <summary>
        /// Inicia uma nova instância do <see cref="TipoOperacaoDAO"/>.
        /// </summary>
        public TipoOperacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }
        #endregion
        #region Métodos

        /// <summary>
        /// Lista os tipos de operação.
        /// </summary>
        public List<TipoOperacao> GetTipoOperacao_Seletor()
        {
            // The query object is disposed once Open has returned the list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListVigentes(oSQL);

                return oSQL.Open<TipoOperacao>();
            }
        }

        /// <summary>
        /// SQL que obtém os tipos de operação.
        /// </summary>
        public void PreparaSQLGetListVigentes(ISQLQuery oSQL)
        {
            // Returns every row of TIPOOPERACAO with no filter or ordering.
            oSQL.SQL = @"SELECT * FROM TIPOOPERACAO";
        }


        public void Salvar(TipoOperacao TipoOperacao)
        {
            SaveChanges(TipoOperacao);
        }
        #endregion
    }
}
