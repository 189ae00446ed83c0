/*
 * Reads the quotation-status lookup table: the whole list ordered by id, or one row by id or by
 * SIGLA. Each query lists its four columns explicitly rather than using the generated column list.
 * Single-row lookups bind a named parameter and read through OpenFirstOrDefault.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class StatusCotacaoDAO : AbstractDAO<StatusCotacao>
    {
        public StatusCotacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<StatusCotacao> GetStatusCotacaoLista()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Ordering by IDSTATUSCOTACAO keeps the list order stable between calls.
                oSQL.SQL = $@"SELECT S.IDSTATUSCOTACAO,
                                    S.CODIGO,
                                    S.SIGLA,
                                    S.DESCRICAO
                               FROM STATUSCOTACAO S 
                              ORDER BY S.IDSTATUSCOTACAO";

                return oSQL.Open<StatusCotacao>();
            }
        }

        public StatusCotacao GetStatusCotacao(Int64 ID)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT S.IDSTATUSCOTACAO,
                                    S.CODIGO,
                                    S.SIGLA,
                                    S.DESCRICAO
                               FROM STATUSCOTACAO S 
                              WHERE S.IDSTATUSCOTACAO = @IDSTATUSCOTACAO";
                oSQL.ParamByName["IDSTATUSCOTACAO"] = ID;

                // The id is bound as a parameter, so it is not spliced into the SQL text.
                return oSQL.OpenFirstOrDefault<StatusCotacao>();
            }
        }

        /// <summary>
        /// If several rows share a SIGLA, OpenFirstOrDefault takes one of them. With no ORDER BY,
        /// which one it takes is not fixed.
        /// </summary>
        public StatusCotacao GetStatusCotacaoBySigla(string Sigla)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT S.IDSTATUSCOTACAO,
                                    S.CODIGO,
                                    S.SIGLA,
                                    S.DESCRICAO
                               FROM STATUSCOTACAO S 
                              WHERE S.SIGLA = @SIGLA";

                oSQL.ParamByName["SIGLA"] = Sigla;
                return oSQL.OpenFirstOrDefault<StatusCotacao>();
            }
        }

    }
}
