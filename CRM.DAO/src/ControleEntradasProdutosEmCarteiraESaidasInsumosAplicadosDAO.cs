using CRM.DAO.interfaces;
using CRM.Entidades.entidades;



using System.Threading.Tasks;
using System.Collections.Generic;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the entries held under a Controle de Produtos em Carteira e Insumos
    /// Aplicados record. Each entry points to its parent record through
    /// IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS.
    /// </summary>
    public class ControleEntradasProdutosEmCarteiraESaidasInsumosAplicadosDAO : AbstractDAO<ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados>
    {
        /// <summary>
        /// Both arguments are optional and are passed to the base class unchanged. Every query in
        /// this class is created from TransactionDB, so they all run on whatever transaction the
        /// caller supplied.
        /// </summary>
        public ControleEntradasProdutosEmCarteiraESaidasInsumosAplicadosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Método de consulta do objeto Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados pela chave primária.
        /// </summary>
        /// <param name="IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados">Chave primária.</param>
        /// <returns>Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.</returns>
        public ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados Get(long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            return GetGeneric(IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados);
        }

        /// <summary>
        /// Metodo assíncrono de consulta do objeto Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados pela chave primária.
        /// </summary>
        /// <param name="IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados">Chave primária.</param>
        /// <returns>Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.</returns>
        public async Task<ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados> GetAsync(long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            return await GetGenericAsync(IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados);
        }

        /// <summary>
        /// Método de salvamento do objeto Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.
        /// </summary>
        /// <param name="ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados"> Referência do Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.</param>
        public void Salvar(ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            SaveChanges(ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados);
        }

        /// <summary>
        /// Método de salvamento do objeto Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.
        /// </summary>
        /// <param name="ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados"> Referência do Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.</param>
        public async Task SalvarAsync(ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            await SaveChangesAsync(ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados);
        }

        /// <summary>
        /// Método de remoção de um Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados do Banco de Dados.
        /// </summary>
        /// <param name="IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados"> Chave primária do Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.</param>
        public void Remover(long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            Remove(IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados);
        }

        /// <summary>
        /// Método de consulta do objeto Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.
        /// </summary>
        /// <returns>Lista de Controle de Entradas de Produtos em Carteira e Saidas de Insumos Aplicados.</returns>
        public List<ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados> GetList()
        {
            // The query object is disposed when control leaves this block, whether by return or by
            // exception.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from GetStringPersistableAttributes rather than being
                // written here, so this SELECT follows that list. There is no WHERE clause, so
                // every row of the table is read.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS";

                return oSQL.Open<ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados>();
            }
        }

        /// <summary>
        /// Returns only the entries that belong to one parent record. The parent key is bound as a
        /// parameter and is never spliced into the SQL text.
        /// </summary>
        public List<ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados> GetListByPai(long IDControleProdutosEmCarteiraEInsumosAplicados)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS
                                WHERE IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS = @IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS";
                // The key is the placeholder name above without its leading @. The two must
                // otherwise match exactly.
                oSQL.ParamByName["IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS"] = IDControleProdutosEmCarteiraEInsumosAplicados;

                return oSQL.Open<ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados>();
            }
        }

        public async Task<List<ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados>> GetListByPaiAsync(long IDControleProdutosEmCarteiraEInsumosAplicados)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS
                                WHERE IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS = @IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS";
                oSQL.ParamByName["IDCONTROLEPRODUTOSEMCARTEIRAEINSUMOSAPLICADOS"] = IDControleProdutosEmCarteiraEInsumosAplicados;

                // The await sits inside the using block so the query object stays alive until the
                // rows are read. Returning the task without awaiting would dispose the query while
                // it may still be running.
                return await oSQL.OpenAsync<ControleEntradasProdutosEmCarteiraESaidasInsumosAplicados>();
            }
        }
    }
}
