/*
 * Reads the children recorded for one partner by joining PARCEIRO to FILHO where the child's
 * IDPESSOAFISICA equals the partner's IDPARCEIRO, and returns them as Filho lists through a
 * blocking and an awaitable method; removal by child id is handed to the base DAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FilhoDAO : AbstractDAO<Filho>
    {        
        /// <summary>
        /// Both arguments may be omitted and are passed unchanged to AbstractDAO.
        /// </summary>
        public FilhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Reading IDParceiro.Value throws InvalidOperationException when no id is given; the id is
        /// formatted straight into the WHERE clause, so 15 gives "= 15". Unlike the async method,
        /// this query does not select ORGAOEXPEDIDOR.
        /// </summary>
        public List<Filho> GetListaVinculoPessoaFilhos(Nullable<long> IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT FILHO.NOME AS NOME,
                                     FILHO.CPF AS CPF,
                                     FILHO.RG AS RG,
                                     FILHO.DATANASCIMENTO AS DATANASCIMENTO,
                                     PARCEIRO.IDPARCEIRO AS IDPARCEIRO
                                FROM PARCEIRO 
                                INNER JOIN FILHO ON FILHO.IDPESSOAFISICA = PARCEIRO.IDPARCEIRO
                                WHERE PARCEIRO.IDPARCEIRO = {0}", IDParceiro.Value);
                return oSQL.Open<Filho>();
            }
        }
        public async Task<List<Filho>> GetListaVinculoPessoaFilhosAsync(Nullable<long> IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT FILHO.NOME AS NOME,
                                     FILHO.CPF AS CPF,
                                     FILHO.RG AS RG,
                                     FILHO.ORGAOEXPEDIDOR AS ORGAOEXPEDIDOR,
                                     FILHO.DATANASCIMENTO AS DATANASCIMENTO,
                                     PARCEIRO.IDPARCEIRO AS IDPARCEIRO
                                FROM PARCEIRO 
                                INNER JOIN FILHO ON FILHO.IDPESSOAFISICA = PARCEIRO.IDPARCEIRO
                                WHERE PARCEIRO.IDPARCEIRO = {0}", IDParceiro.Value);
                // The await sits inside the using block, so the query object is disposed only
                // after the rows have been read.
                return await oSQL.OpenAsync<Filho>(false);
            }
        }

        public void Remover(long IDFilho)
        {
            this.Remove(IDFilho);
        }
    }
}
