/*
 * Reads and writes SaidaDeInsumoAplicado rows in table SAIDADEINSUMOAPLICADO. Getting, saving and
 * removing a single record are handed to the AbstractDAO base. The list queries build their SQL
 * here, take the column list from GetStringPersistableAttributes, and map the rows back with Open
 * or OpenAsync. Each query object is created on the DAO's TransactionDB and disposed by its using
 * block.
 */
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace CRM.DAO.dao
{
    public class SaidaDeInsumoAplicadoDAO : AbstractDAO<SaidaDeInsumoAplicado>
    {
        #region Construtores
        public SaidaDeInsumoAplicadoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        #endregion

        public SaidaDeInsumoAplicado Get(long IDSaidaDeInsumoAplicado)
        {
            return GetGeneric(IDSaidaDeInsumoAplicado);
        }
        public async Task<SaidaDeInsumoAplicado> GetAsync(long IDSaidaDeInsumoAplicado)
        {
            return await GetGenericAsync(IDSaidaDeInsumoAplicado);
        }
        public void Salvar(SaidaDeInsumoAplicado SaidaDeInsumoAplicado)
        {
            SaveChanges(SaidaDeInsumoAplicado);
        }
        public async Task SalvarAsync(SaidaDeInsumoAplicado SaidaDeInsumoAplicado)
        {
            await SaveChangesAsync(SaidaDeInsumoAplicado);
        }
        public void Remover(long IDSaidaDeInsumoAplicado)
        {
            Remove(IDSaidaDeInsumoAplicado);
        }
        /// <summary>
        /// There is no WHERE clause, so every row of the table comes back, in whatever order the
        /// database returns them.
        /// </summary>
        public List<SaidaDeInsumoAplicado> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SAIDADEINSUMOAPLICADO";
                return oSQL.Open<SaidaDeInsumoAplicado>();
            }
        }
        /// <summary>
        /// Returns the child rows of one parent record, matched on the IDCONTROLE... column. The id
        /// is passed as a bound parameter and is not written into the SQL text.
        /// </summary>
        public List<SaidaDeInsumoAplicado> GetListByPai(long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SAIDADEINSUMOAPLICADO
                                WHERE IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS = @IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS";
                oSQL.ParamByName["IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS"] = IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados;

                return oSQL.Open<SaidaDeInsumoAplicado>();
            }
        }
        /// <summary>
        /// Uses the same SQL and parameter as GetListByPai but runs with OpenAsync. A change to one
        /// query must be made in the other, or sync and async callers will get different rows.
        /// </summary>
        public async Task<List<SaidaDeInsumoAplicado>> GetListByPaiAsync(long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SAIDADEINSUMOAPLICADO
                                WHERE IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS = @IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS";
                oSQL.ParamByName["IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS"] = IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados;

                return await oSQL.OpenAsync<SaidaDeInsumoAplicado>();
            }
        }
    }
}
