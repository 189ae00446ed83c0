using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO da entidade: <see cref="ItemTabelaDePreco"/>
    /// </summary>
    public class ItemTabelaDePrecoDAO : AbstractDAO<ItemTabelaDePreco>
    {
        /// <summary>
        /// Both arguments are optional. When TransactionDB is given, the queries built here run
        /// inside that transaction.
        /// </summary>
        public ItemTabelaDePrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Retorna o <see cref="ItemTabelaDePreco"/> do ID especificado.
        /// </summary>
        /// <param name="IDItemTabelaDePreco">Código sequencial da tabela ItemTabelaDePreco no banco de dados.</param>
        public ItemTabelaDePreco Get(long IDItemTabelaDePreco)
        {
            return GetGeneric(IDItemTabelaDePreco);
        }

        public async Task<ItemTabelaDePreco> GetAsync(long IDItemTabelaDePreco)
        {
            return await GetGenericAsync(IDItemTabelaDePreco);
        }
        
        /// <summary>
        /// Builds the select for this table. "WHERE 1 = 1" lets each filter be appended with AND.
        /// With no ID every row is returned. With both IDs, a row must match both.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDItemTabelaDePreco = null, long? IDTabelaDePreco = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM ItemTabelaDePreco
                           WHERE 1 = 1 ";

            if (IDItemTabelaDePreco.HasValue)
            {
                oSQL.SQL = oSQL.SQL + @" AND IDITEMTABELADEPRECO = @IDITEMTABELADEPRECO ";
                // The values are sent as parameters, not joined into the SQL text.
                oSQL.ParamByName["IDITEMTABELADEPRECO"] = IDItemTabelaDePreco;
            }

            if (IDTabelaDePreco.HasValue)
            {
                oSQL.SQL = oSQL.SQL + @" AND IDTABELADEPRECO = @IDTABELADEPRECO ";
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
            }
        }

        /// <summary>
        /// Retorna uma lisata de <see cref="ItemTabelaDePreco"/>.
        /// </summary>
        public List<ItemTabelaDePreco> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<ItemTabelaDePreco>();
            }
        }

        public async Task<List<ItemTabelaDePreco>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<ItemTabelaDePreco>();
            }
        }

        /// <summary>
        /// Retorna uma lisata de <see cref="ItemTabelaDePreco"/> de acordo com o parâmetro informado.
        /// </summary>
        /// <param name="IDTabelaDePreco">Código sequencial da tabela TabelaDePreco no banco de dados.</param>
        public List<ItemTabelaDePreco> GetListPorTabelaDePreco(long IDTabelaDePreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDTabelaDePreco: IDTabelaDePreco);

                return oSQL.Open<ItemTabelaDePreco>();
            }
        }
        
        /// <summary>
        /// Returns the items of several price tables in one query, with no particular order
        /// requested.
        /// </summary>
        public List<ItemTabelaDePreco> GetListByListIDTabelaDePreco(long[] IDsTabelaDePreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The IDs are written into the SQL text itself rather than passed as parameters.
                // As longs they join to plain digits, e.g. {3, 7} gives "IN (3, 7)". At least one
                // ID is required: an empty array leaves "IN ()", and a null array makes
                // string.Join throw ArgumentNullException.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM ITEMTABELADEPRECO
                           WHERE IDTABELADEPRECO IN ({string.Join(", ", IDsTabelaDePreco)}) ";

                return oSQL.Open<ItemTabelaDePreco>();
            }
        }

        public async Task<List<ItemTabelaDePreco>> GetListPorTabelaDePrecoAsync(long IDTabelaDePreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDTabelaDePreco: IDTabelaDePreco);

                return await oSQL.OpenAsync<ItemTabelaDePreco>();
            }
        }

        /// <summary>
        /// Retornar o preço de venda de um produto na tabela de preços default. Caso o produto não exista na tebela de preços default, será utilizado o preço da tabela de custos default.
        /// </summary>
        /// <param name="IDItemTabelaDePreco">Código sequencial da tabela ItemTabelaDePreco no banco de dados.</param>
        public decimal GetValorTabelaProduto(long IDItemTabelaDePreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // COALESCE turns a null PRECO into 0, so a result of 0 does not tell a missing
                // price from a price of zero. Only PRECO of this single row is read. No other
                // price or cost table is consulted here.
                oSQL.SQL = @"SELECT COALESCE(ITEMTABELADEPRECO.PRECO, 0) AS VALORUNITARIO
                               FROM ITEMTABELADEPRECO
                              WHERE IDITEMTABELADEPRECO = @IDITEMTABELADEPRECO";

                oSQL.ParamByName["IDITEMTABELADEPRECO"] = IDItemTabelaDePreco;

                return oSQL.OpenFirstOrDefault<decimal>();
            }
        }

        /// <summary>
        /// Retornar o preço de custo de um produto na tabela de custos default.
        /// </summary>
        /// <param name="IDItemTabelaDePreco">Código sequencial da tabela ItemTabelaDePreco no banco de dados.</param>
        public decimal GetCustoProduto(long IDItemTabelaDePreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // COALESCE turns a null CUSTOUNITARIO into 0, so a zero cost may also mean no cost
                // was filled in. Only this single row is read.
                oSQL.SQL = @"SELECT COALESCE(ITEMTABELADEPRECO.CUSTOUNITARIO, 0) AS CUSTOUNITARIO
                               FROM ITEMTABELADEPRECO
                              WHERE IDITEMTABELADEPRECO = @IDITEMTABELADEPRECO";

                oSQL.ParamByName["IDITEMTABELADEPRECO"] = IDItemTabelaDePreco;

                return oSQL.OpenFirstOrDefault<decimal>();
            }
        }
    }
}
