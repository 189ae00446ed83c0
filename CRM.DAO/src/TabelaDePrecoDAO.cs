/*
 * Reads price tables, and the cost and price of price-table items, from the database.
 * Single-record lookups go to the base class's generic getters. The list and scalar methods each
 * open their own query object from Contexto.Util on the DAO's TransactionDB, set the SQL text and
 * named parameters, read the rows, and dispose the query when the using block ends. GetList and
 * GetListAsync share PreparaSQLGet for the base SELECT, and each sync method has an async twin
 * that runs the same SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
  public class TabelaDePrecoDAO : AbstractDAO<TabelaDePreco>
  {
    /// <summary>
    /// Both arguments default to null and go unchanged to AbstractDAO; every query below passes the
    /// stored TransactionDB to SQLQueryNewInstance.
    /// </summary>
    public TabelaDePrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
      : base(TransactionDB, Controller)
    {
    }

    /// <summary>
    /// Lookup by key goes through the base GetGeneric, so this class builds no SQL for it.
    /// </summary>
    public TabelaDePreco Get(long IDTabelaDePreco)
    {
      return GetGeneric(IDTabelaDePreco);
    }
    public async Task<TabelaDePreco> GetAsync(long IDTabelaDePreco)
    {
      return await GetGenericAsync(IDTabelaDePreco);
    }

    private void PreparaSQLGet(ISQLQuery oSQL, long? IDTabelaDePreco = null)
    {
      oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM TabelaDePreco
                           WHERE 1 = 1 ";

      if (IDTabelaDePreco.HasValue)
      {
        oSQL.SQL += " AND IDTABELADEPRECO = @IDTABELADEPRECO ";
        oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
      }
    }

    /// <summary>
    /// PreparaSQLGet is called without an ID, so this returns every price table.
    /// </summary>
    public List<TabelaDePreco> GetList()
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        PreparaSQLGet(oSQL);
        return oSQL.Open<TabelaDePreco>();
      }
    }
    public async Task<List<TabelaDePreco>> GetListAsync()
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        PreparaSQLGet(oSQL);
        return await oSQL.OpenAsync<TabelaDePreco>();
      }
    }

    /// <summary>
    /// Only an empty, non-null array short-circuits to an empty list without touching the database,
    /// because an empty IN () list cannot be sent as SQL.
    /// </summary>
    public async Task<List<TabelaDePreco>> GetListByFiliaisAsync(long[] Filiais, DateTime Data, DateTime DataFim)
    {
      if (Filiais != null && Filiais.Length == 0)
      {
        return new List<TabelaDePreco>();
      }
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        // Branch IDs are written into the IN list as literal text, while the dates go through
        // parameters. A link matches when Data or DataFim falls inside its validity range, or its
        // start or end falls inside [Data, DataFim]. An open end date counts as 9999-01-01 in the
        // first two tests and as today in the last. DISTINCT drops the duplicates that arise when
        // one table is linked through several conditions or branches.
        oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("T")}
                                FROM TABELADEPRECO T
	                                INNER JOIN CONDICAOTABELAPRECO CTP ON T.IDTABELADEPRECO = CTP.IDTABELADEPRECO
	                                INNER JOIN CONDICAOTABELAPRECOFILIAL CTPF ON CTP.IDCONDICAOTABELAPRECO = CTPF.IDCONDICAOTABELAPRECO
                                WHERE CTPF.IDFILIAL IN ({string.Join(", ", Filiais)}) 
                                      AND (DATE(@DATA) BETWEEN CTPF.DATAINICIOVIGENCIA  AND COALESCE(CTPF.DATAFIMVIGENCIA,DATE('9999-01-01')) 
                                      OR DATE(@DATAFIM) BETWEEN CTPF.DATAINICIOVIGENCIA  AND COALESCE(CTPF.DATAFIMVIGENCIA,DATE('9999-01-01'))
                                      OR CTPF.DATAINICIOVIGENCIA BETWEEN DATE(@DATA) AND DATE(@DATAFIM)
                                      OR COALESCE(CTPF.DATAFIMVIGENCIA,DATE(NOW())) BETWEEN DATE(@DATA) AND DATE(@DATAFIM)
                                    )";

        // DATE() in the SQL cuts both parameters to the day, so their time parts are ignored.
        oSQL.ParamByName["DATA"] = Data;
        oSQL.ParamByName["DATAFIM"] = DataFim;

        return await oSQL.OpenAsync<TabelaDePreco>();
      }
    }

    /// <summary>
    /// The IDs are written into the IN list as text, so a null or empty array returns an empty list
    /// before any SQL is built.
    /// </summary>
    public async Task<List<TabelaDePreco>> GetListByListIDAsync(long[] IDs)
    {
      if (IDs == null || IDs.Length == 0)
      {
        return new List<TabelaDePreco>();
      }
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + $@"
                            FROM TabelaDePreco
                           WHERE IDTABELADEPRECO IN ({string.Join(", ", IDs)})";

        return await oSQL.OpenAsync<TabelaDePreco>();
      }
    }

    /// <summary>
    /// COALESCE turns a null unit cost into 0. The item ID is formatted straight into the SQL text
    /// rather than passed as a parameter.
    /// </summary>
    public decimal GetCustoProduto(long idItemTabelaDePreco)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        oSQL.SQL = string.Format(@"SELECT COALESCE(ITEMTABELADEPRECO.CUSTOUNITARIO, 0) AS CUSTOUNITARIO
                               FROM ITEMTABELADEPRECO
                             WHERE IDITEMTABELADEPRECO = {0}",
                              idItemTabelaDePreco);

        return oSQL.OpenFirstOrDefault<decimal>();
      }
    }

    /// <summary>
    /// Same SQL as GetCustoProduto, awaited.
    /// </summary>
    public async Task<decimal> GetCustoProdutoAsync(long idItemTabelaDePreco)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        oSQL.SQL = string.Format(@"SELECT COALESCE(ITEMTABELADEPRECO.CUSTOUNITARIO, 0) AS CUSTOUNITARIO
                               FROM ITEMTABELADEPRECO
                             WHERE IDITEMTABELADEPRECO = {0}",
                              idItemTabelaDePreco);

        return await oSQL.OpenFirstOrDefaultAsync<decimal>();
      }
    }

    /// <summary>
    /// Keeps tables whose validity includes today, with a null end counting as today. It also
    /// requires the description to contain q, compared case-insensitively through ILIKE, and a link
    /// to the given payment condition through CONDICAOTABELAPRECO. The condition ID is interpolated
    /// into the text; q is a parameter.
    /// </summary>
    public List<TabelaDePreco> GetTabelasPreco(long IDCondicaoPagamento, string q)
    {
      string SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM TABELADEPRECO
					                    INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDTABELADEPRECO = TABELADEPRECO.IDTABELADEPRECO
					                    INNER JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                                WHERE CURRENT_DATE BETWEEN TABELADEPRECO.DATAINICIOVIGENCIA AND COALESCE(TABELADEPRECO.DATAFIMVIGENCIA, CURRENT_DATE) AND TABELADEPRECO.DESCRICAO ILIKE '%' || @Q || '%' 
                                      AND CDP.IDCONDICAODEPAGAMENTO = {IDCondicaoPagamento}";

      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        oSQL.SQL = SQL;
        // A null q becomes empty, so the pattern '%' || '' || '%' matches every description.
        oSQL.ParamByName["Q"] = q ?? string.Empty;

        return oSQL.Open<TabelaDePreco>();
      }
    }

    /// <summary>
    /// Retorna o valor de DOLAR da tabela de preço (0 quando nulo)
    /// </summary>
    /// <param name="IDTabelaDePreco"></param>
    public int IsTabelaDePrecoEmDolar(long IDTabelaDePreco)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        // A null DOLAR comes back as 0, and the value is read as int rather than bool, so callers
        // compare the number itself.
        oSQL.SQL = "SELECT COALESCE(DOLAR, 0) AS DOLLAR FROM TABELADEPRECO WHERE IDTABELADEPRECO = @IDTABELADEPRECO";
        oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;

        return oSQL.OpenFirstOrDefault<int>();
      }
    }

    /// <summary>
    /// Recupera o maior preço do produto nas tabelas de preço
    /// </summary>
    /// <param name="idProduto"></param>
    public decimal GetPreco(long idProduto)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        // Picks the highest PRECO among all price-table items of the product by sorting descending
        // and keeping one row. For example, items priced 10 and 15 give 15.
        oSQL.SQL = string.Format(@"SELECT ITEM.PRECO
                                FROM PRODUTO P 
                                JOIN ITEMTABELADEPRECO ITEM ON ITEM.IDPRODUTO = P.IDPRODUTO
                               WHERE P.IDPRODUTO = {0} 
                               ORDER BY ITEM.PRECO DESC LIMIT 1", idProduto);

        return oSQL.OpenFirstOrDefault<decimal>();
      }
    }


    public decimal GetPrecoByIdItemTabelaDePreco(long idItemTabelaDePreco)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        // Filters by item ID. The join drops an item whose IDPRODUTO has no PRODUTO row, and ORDER
        // BY with LIMIT 1 keeps a single row.
        oSQL.SQL = string.Format(
           @"SELECT
                                ITEM.PRECO
                                FROM PRODUTO P 
                                JOIN ITEMTABELADEPRECO ITEM ON ITEM.IDPRODUTO = P.IDPRODUTO
                                WHERE ITEM.IDITEMTABELADEPRECO = {0} ORDER BY ITEM.PRECO DESC LIMIT 1", idItemTabelaDePreco);

        return oSQL.OpenFirstOrDefault<decimal>();
      }
    }
  }
}
