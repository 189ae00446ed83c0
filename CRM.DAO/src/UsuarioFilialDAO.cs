/*
 * Reads the branch links (USUARIOFILIAL rows) of users. findFiliaisDoUsuario joins each link of
 * the logged-in user, taken from Contexto.Instance.IDUsuario, with its branch, location and
 * company, and computes whether the link is currently in force. FiliaisDistribuicaoDoUsuario
 * filters that list in memory down to in-force distribution centers. The remaining methods follow
 * the shared PreparaSQLGet pattern or fetch the columns used to copy one user's links.
 */
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Permission = CRM.Entidades.enums.Permission;

namespace CRM.DAO.dao
{
    public class UsuarioFilialDAO : AbstractDAO<UsuarioFilial>
    {
        public UsuarioFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Takes no user argument: the user is always the one in Contexto.Instance. Only links
        /// whose location is active and not eliminated are kept, with a null ATIVO counting as
        /// active, sorted by location description.
        /// </summary>
        public List<UsuarioFilial> findFiliaisDoUsuario()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // End dates with a year past 3000 come back as null, so they read as open-ended.
                // VIGENTE is 1 when today lies between the start date and the raw end date, with a
                // null end date counting as today. ENVIAUSUARIOS and CENTRODISTRIBUICAO default to
                // 0 when null.
                oSQL.SQL = @"SELECT DISTINCT VF.IDUSUARIOFILIAL AS IDUSUARIOFILIAL,
                                             VF.IDFILIAL AS IDFILIAL, 
                                             L.DESCRICAO AS DESCRICAO,
                                             VF.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                             CASE 
                                               WHEN CAST(STRFTIME('%Y', VF.DATAFIMVIGENCIA) AS INTEGER) > 3000 THEN NULL 
                                               ELSE VF.DATAFIMVIGENCIA 
                                             END DATAFIMVIGENCIA,
                                             CASE 
                                               WHEN CURRENT_DATE BETWEEN DATE(VF.DATAINICIOVIGENCIA) AND COALESCE(VF.DATAFIMVIGENCIA, CURRENT_DATE) THEN 1 
                                               ELSE 0
                                             END VIGENTE,
                                             COALESCE(VF.ENVIAUSUARIOS, 0) ENVIAUSUARIOS,
                                             P.IDPARCEIRO AS IDEMPRESA,
                                             P.NOME AS EMPRESA,
                                             COALESCE(F.CENTRODISTRIBUICAO, 0) AS CENTRODISTRIBUICAO
                               FROM USUARIOFILIAL VF 
                              INNER JOIN FILIAL F ON F.IDFILIAL = VF.IDFILIAL
                              INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                              INNER JOIN PARCEIRO P ON P.IDPARCEIRO = F.IDPARCEIRO
                              INNER JOIN EMPRESA E ON E.IDPARCEIRO = P.IDPARCEIRO
                              WHERE VF.IDUSUARIO = @IDUSUARIO
                                AND COALESCE(L.ATIVO, 1) = 1 
                                AND L.ELIMINADO = 0
                              ORDER BY L.DESCRICAO";

                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<UsuarioFilial>();
            }
        }


        /// <summary>
        /// Keeps only rows with vigente true and centroDistribuicao equal to 1. The filter runs in
        /// memory on the list the query returned.
        /// </summary>
        public List<UsuarioFilial> FiliaisDistribuicaoDoUsuario()
        {
            findFiliaisDoUsuario();

            return findFiliaisDoUsuario().Where(s => s.vigente == true && s.centroDistribuicao == decimal.One).ToList();
        }

        /// <summary>
        /// With a null ID the WHERE 1 = 1 stays unfiltered and the query covers every row of
        /// USUARIOFILIAL.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDUsuarioFilial = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM USUARIOFILIAL
                           WHERE 1 = 1 ";

            if (IDUsuarioFilial != null)
            {
                oSQL.SQL += " AND IDUSUARIOFILIAL = @IDUSUARIOFILIAL ";
                oSQL.ParamByName["IDUSUARIOFILIAL"] = IDUsuarioFilial;
            }
        }

        public UsuarioFilial Get(long? IDUsuarioFilial = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDUsuarioFilial);

                return oSQL.OpenFirstOrDefault<UsuarioFilial>();
            }
        }

        /// <summary>
        /// Reads just the send-users flag, branch and validity dates needed to recreate the links
        /// for another user. The link's own ID is not selected.
        /// </summary>
        public List<UsuarioFilial> GetPorIdUsuarioParaCopia(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT ENVIAUSUARIOS, IDFILIAL, DATAINICIOVIGENCIA, DATAFIMVIGENCIA
                            FROM USUARIOFILIAL
                           WHERE IDUSUARIO = @IDUSUARIO ";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<UsuarioFilial>();
            }
        }
    }
}
