/*
 * Reads branch-to-region links and builds a region predicate for other queries. One method returns
 * the region ids in force today for a user and branch pair. The other returns a SQL fragment that
 * callers splice into their own WHERE, to limit a location alias to the regions held in
 * Contexto.Instance.IdsRegiaoTRR.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public class FilialRegiaoDAO : AbstractDAO<FilialRegiao>
    {
        public FilialRegiaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// A row counts only while today lies between DATE(DATAINICIOVIGENCIA) and the end date,
        /// and COALESCE makes a null end date open-ended. The user must also be linked to the
        /// branch through USUARIOFILIAL. When Open yields null, an empty list is returned instead.
        /// </summary>
        public List<long> GetRegioesUsuarioFilial(long IDUsuario, long IDFilial)
        {
            string SQL = @"SELECT *
                             FROM FILIALREGIAO FR
                            INNER JOIN FILIAL F ON F.IDFILIAL = FR.IDFILIAL
                            INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = F.IDFILIAL
                            WHERE CURRENT_DATE BETWEEN DATE(FR.DATAINICIOVIGENCIA) AND COALESCE(FR.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND UF.IDUSUARIO = @IDUSUARIO 
                              AND F.IDFILIAL = @IDFILIAL";
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return oSQL.Open<FilialRegiao>()?.Select(p => p.IDRegiao).ToList() ?? new List<long>();
            }
        }

        /// <summary>
        /// localAlias names a table in the caller's query that has an IDLOCAL column. Rows with no
        /// location pass, as do locations found through REGIAOLOCAL in the context's regions. For
        /// example, ids 3 and 7 make the inner filter read IN (3,7).
        /// </summary>
        public string GetLocalCondicaoTRR(string localAlias)
        {
            return $@" ({localAlias}.IDLOCAL IS NULL OR {localAlias}.IDLOCAL IN (
                                                        SELECT 
                                                            L.IDLOCAL 
                                                        FROM PARCEIRO 
                                                        LEFT JOIN LOCAL L ON L.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                        LEFT JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                        WHERE RL.IDREGIAO IN ({string.Join(",", Contexto.Instance.IdsRegiaoTRR.ToArray())})
                                                        OR L.IDLOCAL IS NULL
                                                      )) ";
        }
    }
}
