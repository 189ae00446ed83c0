/*
 * Reads, saves and removes price-table exception rows that pair a price table with a product
 * class. Every list query builds its SQL through PreparaSQLGet, which appends one parameterised
 * AND clause per non-null filter. That lets the same base SELECT serve the unfiltered, per-table
 * and per-table-and-class lists. Saving assigns a new key from the controller when the base class
 * reports the row as absent, then passes the entity to SaveChanges; removal delegates to the base
 * Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
  public class TabelaDePrecoExcecaoClasseDeProdutoDAO : AbstractDAO<TabelaDePrecoExcecaoClasseDeProduto>
  {
    /// <summary>
    /// Both arguments default to null and are passed on to AbstractDAO. Salvar later uses
    /// Controller and TransactionDB for key generation.
    /// </summary>
    public TabelaDePrecoExcecaoClasseDeProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
      : base(TransactionDB, Controller)
    {
    }

    public TabelaDePrecoExcecaoClasseDeProduto Get(long IDTabelaDePrecoExcecaoClasseDeProduto)
    {
      return GetGeneric(IDTabelaDePrecoExcecaoClasseDeProduto);
    }
    public async Task<TabelaDePrecoExcecaoClasseDeProduto> GetAsync(long IDTabelaDePrecoExcecaoClasseDeProduto)
    {
      return await GetGenericAsync(IDTabelaDePrecoExcecaoClasseDeProduto);
    }

    private void PreparaSQLGet(ISQLQuery oSQL, long? IDTabelaDePrecoExcecaoClasseDeProduto = null, long? IDTabelaDePreco = null, long? IDClasseDeProduto = null)
    {
      oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM TABELADEPRECOEXCECAOCLASSEDEPRODUTO
                           WHERE 1 = 1 ";

      if (IDTabelaDePrecoExcecaoClasseDeProduto.HasValue)
      {
        oSQL.SQL += " AND IDTABELADEPRECOEXCECAOCLASSEDEPRODUTO = @IDTABELADEPRECOEXCECAOCLASSEDEPRODUTO ";
        oSQL.ParamByName["IDTABELADEPRECOEXCECAOCLASSEDEPRODUTO"] = IDTabelaDePrecoExcecaoClasseDeProduto;
      }

      if (IDTabelaDePreco.HasValue)
      {
        oSQL.SQL += " AND IDTABELADEPRECO = @IDTABELADEPRECO ";
        oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
      }

      if (IDClasseDeProduto.HasValue)
      {
        oSQL.SQL += " AND IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO ";
        oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
      }
    }

    /// <summary>
    /// No filter is passed, so every exception row is returned.
    /// </summary>
    public List<TabelaDePrecoExcecaoClasseDeProduto> GetList()
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        PreparaSQLGet(oSQL);
        return oSQL.Open<TabelaDePrecoExcecaoClasseDeProduto>();
      }
    }
    public async Task<List<TabelaDePrecoExcecaoClasseDeProduto>> GetListAsync()
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        PreparaSQLGet(oSQL);
        return await oSQL.OpenAsync<TabelaDePrecoExcecaoClasseDeProduto>();
      }
    }

    /// <summary>
    /// The named argument sets only IDTabelaDePreco and leaves the other two filters null, so the
    /// class is not restricted.
    /// </summary>
    public List<TabelaDePrecoExcecaoClasseDeProduto> GetListPorTabelaDePreco(long IDTabelaDePreco)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        PreparaSQLGet(oSQL, IDTabelaDePreco: IDTabelaDePreco);

        return oSQL.Open<TabelaDePrecoExcecaoClasseDeProduto>();
      }
    }
    public async Task<List<TabelaDePrecoExcecaoClasseDeProduto>> GetListPorTabelaDePrecoAsync(long IDTabelaDePreco)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        PreparaSQLGet(oSQL, IDTabelaDePreco: IDTabelaDePreco);

        return await oSQL.OpenAsync<TabelaDePrecoExcecaoClasseDeProduto>();
      }
    }

    /// <summary>
    /// Both filters apply, giving only the exceptions of that class within that table.
    /// </summary>
    public List<TabelaDePrecoExcecaoClasseDeProduto> GetListPorTabelaDePrecoEClasseDeProduto(long IDTabelaDePreco, long IDClasseDeProduto)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        PreparaSQLGet(oSQL, IDTabelaDePreco: IDTabelaDePreco, IDClasseDeProduto: IDClasseDeProduto);

        return oSQL.Open<TabelaDePrecoExcecaoClasseDeProduto>();
      }
    }
    public async Task<List<TabelaDePrecoExcecaoClasseDeProduto>> GetListPorTabelaDePrecoEClasseDeProdutoAsync(long IDTabelaDePreco, long IDClasseDeProduto)
    {
      using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
      {
        PreparaSQLGet(oSQL, IDTabelaDePreco: IDTabelaDePreco, IDClasseDeProduto: IDClasseDeProduto);

        return await oSQL.OpenAsync<TabelaDePrecoExcecaoClasseDeProduto>();
      }
    }

    /// <summary>
    /// The existence check must come first. Only a row the base class does not find gets a new key
    /// from Controller.GetNextID, using this table's name and the same TransactionDB. An existing
    /// row keeps its key when passed to SaveChanges. The key is written onto the entity itself, so
    /// it must be set before SaveChanges receives it.
    /// </summary>
    public void Salvar(TabelaDePrecoExcecaoClasseDeProduto TabelaDePrecoExcecaoClasseDeProduto)
    {
      if (!GetGenericExists(TabelaDePrecoExcecaoClasseDeProduto))
      {
        TabelaDePrecoExcecaoClasseDeProduto.IDTabelaDePrecoExcecaoClasseDeProduto = Controller.GetNextID("TABELADEPRECOEXCECAOCLASSEDEPRODUTO", "", TransactionDB: TransactionDB);
      }

      SaveChanges(TabelaDePrecoExcecaoClasseDeProduto);
    }
    /// <summary>
    /// The existence check and the save are awaited, but GetNextID is still called synchronously.
    /// </summary>
    public async Task SalvarAsync(TabelaDePrecoExcecaoClasseDeProduto TabelaDePrecoExcecaoClasseDeProduto)
    {
      if (!await GetGenericExistsAsync(TabelaDePrecoExcecaoClasseDeProduto))
      {
        TabelaDePrecoExcecaoClasseDeProduto.IDTabelaDePrecoExcecaoClasseDeProduto = Controller.GetNextID("TABELADEPRECOEXCECAOCLASSEDEPRODUTO", "", TransactionDB: TransactionDB);
      }

      await SaveChangesAsync(TabelaDePrecoExcecaoClasseDeProduto);
    }

    /// <summary>
    /// Deletes by key through the base Remove, with no existence check made here.
    /// </summary>
    public void Remover(long IDTabelaDePrecoExcecaoClasseDeProduto)
    {
      Remove(IDTabelaDePrecoExcecaoClasseDeProduto);
    }
  }
}
