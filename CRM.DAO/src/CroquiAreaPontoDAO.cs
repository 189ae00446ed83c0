/*
 * Lists sketch-area points from CROQUIAREAPONTO joined to their CROQUIAREA: all points, only those
 * of areas flagged AREASEMPROPRIEDADE = 1, or those of one area. Every query sorts by area, then
 * PONTOINICIO descending, then ORDEM. Each area's points thus come grouped, with the higher
 * PONTOINICIO rows ahead of the rest in ORDEM sequence. The per-area query exists in async and
 * blocking forms with the same SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CroquiAreaPontoDAO : AbstractDAO<Croquiareaponto>
    {
        #region Construtor

        public CroquiAreaPontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
              : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos


        #region Select

        /// <summary>
        /// Retorna Lista de Pontos de Croquis, caso queira apenas os que não tem propriedade vinculada envie como parâmetro true
        /// </summary>
        public async Task<List<Croquiareaponto>> GetListAsync(bool SomenteAreasSemPropriedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner join drops points whose area row is missing; WHERE 1 = 1 lets the flag
                // filter be appended with AND.
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("CAP") + @"
                              FROM CROQUIAREAPONTO CAP 
                              INNER JOIN CROQUIAREA CA ON CA.IDCROQUIAREA = CAP.IDCROQUIAREA 
                            WHERE 1 = 1 ";

                if (SomenteAreasSemPropriedade)
                {
                    oSQL.SQL += " AND CA.AREASEMPROPRIEDADE = 1 ";
                }

                oSQL.SQL += " ORDER BY CA.IDCROQUIAREA ASC, CAP.PONTOINICIO DESC, CAP.ORDEM ";
                return await oSQL.OpenAsync<Croquiareaponto>();
            }
        }

        /// <summary>
        /// Busca Pontos de Croquis que não Exista Área
        /// </summary>
        public async Task<List<Croquiareaponto>> GetCroquiSemArea()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Gives the same rows as GetListAsync(true), with the flag test moved into the
                // join condition.
                oSQL.SQL += @"SELECT " + base.GetStringPersistableAttributes("CAP") + @" FROM CROQUIAREAPONTO CAP
                               INNER JOIN CROQUIAREA CA ON CA.IDCROQUIAREA = CAP.IDCROQUIAREA AND CA.AREASEMPROPRIEDADE = 1
                               ORDER BY IDCROQUIAREA ASC ,CAP.PONTOINICIO DESC,CAP.ORDEM
                               ";
                return await oSQL.OpenAsync<Croquiareaponto>();
            }
        }

        public async Task<List<Croquiareaponto>> GetListPontosPorIDCroquiArea(long IDCroquiArea)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Filtering to one area makes the area sort key constant, so points come by
                // PONTOINICIO descending, then ORDEM.
                oSQL.SQL += @"SELECT " + base.GetStringPersistableAttributes("CAP") + @" FROM CROQUIAREAPONTO CAP
                               INNER JOIN CROQUIAREA CA ON CA.IDCROQUIAREA = CAP.IDCROQUIAREA
                               WHERE CAP.IDCROQUIAREA = @IDCROQUIAREA
                               ORDER BY IDCROQUIAREA ASC ,CAP.PONTOINICIO DESC,CAP.ORDEM
                               ";

                oSQL.ParamByName["IDCROQUIAREA"] = IDCroquiArea;

                return await oSQL.OpenAsync<Croquiareaponto>();
            }
        }

        /// <summary>
        /// Blocking counterpart of GetListPontosPorIDCroquiArea, with identical SQL, parameter and
        /// ordering.
        /// </summary>
        public List<Croquiareaponto> GetListPontosPorIDCroquiAreaSincrono(long IDCroquiArea)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL += @"SELECT " + base.GetStringPersistableAttributes("CAP") + @" FROM CROQUIAREAPONTO CAP
                               INNER JOIN CROQUIAREA CA ON CA.IDCROQUIAREA = CAP.IDCROQUIAREA
                               WHERE CAP.IDCROQUIAREA = @IDCROQUIAREA
                               ORDER BY IDCROQUIAREA ASC ,CAP.PONTOINICIO DESC,CAP.ORDEM
                               ";

                SQL.ParamByName["IDCROQUIAREA"] = IDCroquiArea;

                return SQL.Open<Croquiareaponto>();
            }
        }
        #endregion

        #endregion
    }
}
