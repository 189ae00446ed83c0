/*
 * Queries sketch areas in CROQUIAREA. The async methods return full lists, optionally limited to
 * areas flagged AREASEMPROPRIEDADE = 1, or one area through the base class's generic lookup.
 * GetCroquisAreaSemPropriedade narrows flagged areas with no partner by user and by registration
 * date. It keeps only areas that have a first point and returns one row for each.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CroquiAreaDAO : AbstractDAO<Croquiarea>
    {
        #region Construtor

        public CroquiAreaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
              : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos


        #region Select

        /// <summary>
        /// Retorna Lista de croquis
        /// </summary>
        public async Task<List<Croquiarea>> GetListAsync(bool SomenteAreasSemPropriedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // WHERE 1 = 1 lets the optional filter be appended with AND whether or not it is
                // used.
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("C") + @"
                              FROM CROQUIAREA C 
                            WHERE 1 = 1 ";

                if (SomenteAreasSemPropriedade)
                {
                    oSQL.SQL += " AND C.AREASEMPROPRIEDADE = 1 ";
                }

                oSQL.SQL += " ORDER BY C.IDCROQUIAREA ASC ";

                return await oSQL.OpenAsync<Croquiarea>();
            }
        }

        /// <summary>
        /// Same rows as GetListAsync(true), but without the ORDER BY.
        /// </summary>
        public async Task<List<Croquiarea>> GetListSemPropriedadeAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("C") + @"
                              FROM CROQUIAREA C WHERE C.AREASEMPROPRIEDADE = 1";

                return await oSQL.OpenAsync<Croquiarea>();
            }
        }

        /// <summary>
        /// Busca croqui 
        /// </summary>
        public async Task<Croquiarea> GetAsync(long IDCroquiArea)
        {
            return await GetGenericAsync(IDCroquiArea);
        }

        /// <summary>
        /// Retorna Croquis sem área
        /// </summary>
        public List<Croquiarea> GetCroquisAreaSemPropriedade(DateTime? Data, int TipoConsulta = 1, long? idRoot = null)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                var filtrotipoconsulta = "";

                // TipoConsulta picks the user filter: 1 applies none; 2 keeps areas assigned to
                // the current user in CROQUIAREAUSUARIO; 3 keeps areas with no assignment row that
                // are owned by idRoot; any other value keeps areas whose own IDUSUARIO is the
                // current user.
                switch (TipoConsulta)
                {
                    case 1:
                        filtrotipoconsulta = "1 = 1";
                        break;
                    case 2:
                        filtrotipoconsulta = "CAU.IDUSUARIO = @IDUSUARIO";
                        break;
                    case 3:
                        filtrotipoconsulta = "CAU.IDUSUARIO IS NULL AND CA.IDUSUARIO = @IDROOT";
                        SQL.ParamByName["IDROOT"] = idRoot;
                        break;
                    default:
                        filtrotipoconsulta = "CA.IDUSUARIO = @IDUSUARIO";
                        break;
                }

                // For each qualifying area the CTE keeps the lowest point ID among its points with
                // ORDEM = 1. Joining back on that ID gives one row per area, and areas without
                // such a point are left out.
                SQL.SQL = $@"WITH PONTOSCROQUI AS (SELECT DISTINCT CA.IDCROQUIAREA AS ID, 
                                                           MIN(CAP.IDCROQUIAREAPONTO) AS IDCROQUIAREAPONTO
                                                      FROM CROQUIAREA CA
                                                     INNER JOIN CROQUIAREAPONTO CAP ON CA.IDCROQUIAREA = CAP.IDCROQUIAREA 
                                                                                   AND CAP.ORDEM = 1
                                                     LEFT JOIN CROQUIAREAUSUARIO CAU ON CA.IDCROQUIAREA = CAU.IDCROQUIAREA
                                                     WHERE {filtrotipoconsulta} 
                                                       AND CA.IDPARCEIRO IS NULL 
                                                       AND CA.AREASEMPROPRIEDADE = 1 
                                                       {(Data.HasValue ? "AND CA.DATACADASTRO > @DATA" : "")}
                                                     GROUP BY CA.IDCROQUIAREA)
                              SELECT {base.GetStringPersistableAttributes("CA")}
                                FROM CROQUIAREA CA
                               INNER JOIN CROQUIAREAPONTO CAP ON CA.IDCROQUIAREA = CAP.IDCROQUIAREA
                               INNER JOIN PONTOSCROQUI ON PONTOSCROQUI.IDCROQUIAREAPONTO = CAP.IDCROQUIAREAPONTO
                               ORDER BY CA.DATACADASTRO DESC";

                // Bound for every type, though only type 2 and the default branch reference it.
                SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // The date is moved to midnight of the previous day and compared strictly: for
                // Data on day D at any time, areas registered after D - 1 at 00:00 pass, which
                // takes in all of the previous day but its first instant.
                if (Data.HasValue) SQL.ParamByName["DATA"] = Data.Value.Date.AddDays(-1);

                return SQL.Open<Croquiarea>();
            }
        }
        #endregion

        #endregion
    }
}
