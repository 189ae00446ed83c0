using CRM.DAO.interfaces;
using CRM.Entidades.entidades;



using System.Threading.Tasks;
using System.Collections.Generic;
using Contexto = CRM.DAO.Contexto;
using System;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the parent records. Their entries are read through
    /// ControleEntradasProdutosEmCarteiraESaidasInsumosAplicadosDAO.GetListByPai, keyed by this
    /// record's primary key.
    /// </summary>
    public class ControleProdutosEmCarteiraEInsumosAplicadosDAO : AbstractDAO<ControleProdutosEmCarteiraEInsumosAplicados>
    {
        /// <summary>
        /// Both arguments are optional and are passed to the base class unchanged. The list query
        /// below is created from TransactionDB, so it runs inside the caller's transaction when one
        /// is given.
        /// </summary>
        public ControleProdutosEmCarteiraEInsumosAplicadosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Método de consulta do objeto Controle de Produtos em Carteira e Insumos Aplicados pela chave primária.
        /// </summary>
        /// <param name="IDControleProdutosEmCarteiraEInsumosAplicados">Chave primária.</param>
        /// <returns>Controle de Produtos em Carteira e Insumos Aplicados.</returns>
        public ControleProdutosEmCarteiraEInsumosAplicados Get(long IDControleProdutosEmCarteiraEInsumosAplicados)
        {
            return GetGeneric(IDControleProdutosEmCarteiraEInsumosAplicados);
        }

        /// <summary>
        /// Metodo assíncrono de consulta do objeto Controle de Produtos em Carteira e Insumos Aplicados pela chave primária.
        /// </summary>
        /// <param name="IDControleProdutosEmCarteiraEInsumosAplicados">Chave primária.</param>
        /// <returns>Controle de Produtos em Carteira e Insumos Aplicados.</returns>
        public async Task<ControleProdutosEmCarteiraEInsumosAplicados> GetAsync(long IDControleProdutosEmCarteiraEInsumosAplicados)
        {
            return await GetGenericAsync(IDControleProdutosEmCarteiraEInsumosAplicados);
        }        

        /// <summary>
        /// Método de salvamento do objeto Controle de Produtos em Carteira e Insumos Aplicados.
        /// </summary>
        /// <param name="ControleProdutosEmCarteiraEInsumosAplicados"> Referência do Controle de Produtos em Carteira e Insumos Aplicados.</param>
        public void Salvar(ControleProdutosEmCarteiraEInsumosAplicados ControleProdutosEmCarteiraEInsumosAplicados)
        {
            SaveChanges(ControleProdutosEmCarteiraEInsumosAplicados);
        }

        /// <summary>
        /// Método de salvamento do objeto Controle de Produtos em Carteira e Insumos Aplicados.
        /// </summary>
        /// <param name="ControleProdutosEmCarteiraEInsumosAplicados"> Referência do Controle de Produtos em Carteira e Insumos Aplicados.</param>
        public async Task SalvarAsync(ControleProdutosEmCarteiraEInsumosAplicados ControleProdutosEmCarteiraEInsumosAplicados)
        {
            // The save is awaited here, so any failure from the base save surfaces to the caller
            // of this task.
            await SaveChangesAsync(ControleProdutosEmCarteiraEInsumosAplicados);
        }

        /// <summary>
        /// Método de remoção de um Controle de Produtos em Carteira e Insumos Aplicados do Banco de Dados.
        /// </summary>
        /// <param name="IDControleProdutosEmCarteiraEInsumosAplicados"> Chave primária do Controle de Produtos em Carteira e Insumos Aplicados.</param>
        public void Remover(long IDControleProdutosEmCarteiraEInsumosAplicados)
        {
            Remove(IDControleProdutosEmCarteiraEInsumosAplicados);
        }

        /// <summary>
        /// Método de consulta do objeto Controle de Produtos em Carteira e Insumos Aplicados.
        /// </summary>
        /// <returns>Lista de Controle de Produtos em Carteira e Insumos Aplicados.</returns>
        public List<ControleProdutosEmCarteiraEInsumosAplicados> GetList()
        {
            // The query object is disposed when control leaves this block, whether by return or by
            // exception.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The columns come from GetStringPersistableAttributes, not from this text. There
                // is no WHERE clause, so every parent record in the table is read.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS";

                return oSQL.Open<ControleProdutosEmCarteiraEInsumosAplicados>();
            }
        }
    }
}
