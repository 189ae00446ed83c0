/*
 * Manages event types (TIPOSDEEVENTO). Saving a new record gets its key and next code from the
 * controller. The readers list all types, list only active ones, or find one active type by
 * description. Each reader opens its own ISQLQuery on the DAO's transaction and disposes it once
 * the rows are mapped.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Objeto de acesso a dados para a tabela TIPOSDEEVENTO
    /// </summary>
    public class TiposDeEventoDAO : AbstractDAO<TiposDeEvento>
    {
        public TiposDeEventoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Grava a instância da entidade TIPOSDEEVENTO no banco de dados
        /// </summary>
        public void Salvar(TiposDeEvento tiposDeEvento)
        {
            // Only new records get identifiers here. The ID and CODIGO come from the controller
            // for this table, so an existing record keeps both on update.
            if (!GetGenericExists(tiposDeEvento))
            {
                tiposDeEvento.IDTiposDeEvento = Controller.GetNextID(tiposDeEvento.__TableName);
                // The code is requested by table and column name, separately from the ID, so the
                // two numbers need not be equal.
                tiposDeEvento.Codigo = Controller.GetProxCodigo(tiposDeEvento.__TableName, "CODIGO");
            }

            SaveChanges(tiposDeEvento);
        }

        /// <summary>
        /// Exclui uma instância da entidade TIPOSDEEVENTO do banco de dados
        /// </summary>
        public void Excluir(long IDTiposDeEvento)
        {
            Remove(IDTiposDeEvento);
        }

        public List<TiposDeEvento> GetListTiposDeEvento()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Selects a fixed list of four columns, unlike GetAtivosPorDescricao, which
                // selects the persistable attributes. There is no filter on ATIVO, so inactive
                // types are included.
                oSQL.SQL = @"SELECT
	                                IDTIPOSDEEVENTO,
                                    CODIGO,
                                    DESCRICAO,
                                    ATIVO
                                FROM TIPOSDEEVENTO";
                return oSQL.Open<TiposDeEvento>();
            }
        }

        public async Task<List<TiposDeEvento>> GetListTiposDeEventoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                                IDTIPOSDEEVENTO,
                                    CODIGO,
                                    DESCRICAO,
                                    ATIVO
                                FROM TIPOSDEEVENTO";
                // Awaited inside the using block so the query is disposed only after the read
                // finishes.
                return await oSQL.OpenAsync<TiposDeEvento>();
            }
        }

        public List<TiposDeEvento> GetListAtivos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Uses the same columns as GetListTiposDeEvento, limited to rows with ATIVO = 1.
                // There is no ORDER BY, so the database decides the row order.
                oSQL.SQL = @"SELECT
	                                IDTIPOSDEEVENTO,
                                    CODIGO,
                                    DESCRICAO,
                                    ATIVO
                                FROM TIPOSDEEVENTO
                                WHERE ATIVO = 1";
                return oSQL.Open<TiposDeEvento>();
            }
        }

        public TiposDeEvento GetAtivosPorDescricao(string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // ILIKE is PostgreSQL's case-insensitive pattern match, so "Visita" and "VISITA"
                // both match. Any % or _ in Descricao acts as a wildcard.
                oSQL.SQL = @"SELECT
	                                " + GetStringPersistableAttributes("TE") + @"
                                FROM
	                                TIPOSDEEVENTO TE
                            WHERE TE.DESCRICAO ILIKE @DESCRICAO AND TE.ATIVO=1";
                oSQL.ParamByName["DESCRICAO"] = Descricao;

                // When several active types match, only one row is mapped. Without an ORDER BY,
                // which row that is is not fixed.
                return oSQL.OpenFirstOrDefault<TiposDeEvento>();
            }
        }
    }
}
