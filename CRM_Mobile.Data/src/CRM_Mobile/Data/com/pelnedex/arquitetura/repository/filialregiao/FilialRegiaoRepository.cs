/*
 * Reads which regions a user can reach within one branch, and builds SQL predicate fragments that
 * limit partners or locations to the TRR regions held by MobileContext. GetRegioesUsuarioFilial
 * runs its own query. The two Get...CondicaoTRR methods only return text, which a caller splices
 * into a larger WHERE clause under the alias it passes in. Instance lazily creates one repository
 * and keeps it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.filialregiao;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao
{
    public class FilialRegiaoRepository : Repository
    {
        private static FilialRegiaoRepository _Instance;

        public static FilialRegiaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FilialRegiaoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns the idRegiao of each FILIALREGIAO row whose validity covers today, for a branch
        /// the user is linked to through USUARIOFILIAL. A null or empty result gives an empty list
        /// rather than null.
        /// </summary>
        public List<long> GetRegioesUsuarioFilial(long IDUsuario, long IDFilial)
        {
            // BETWEEN is inclusive, so a row that starts or ends today counts. DATE() drops the
            // time part of the start date. A null DATAFIMVIGENCIA becomes CURRENT_DATE through
            // COALESCE, which leaves the row valid with no end date.
            string Consulta = @"SELECT 
                                            *
                                        FROM FILIALREGIAO FR
                                        INNER JOIN FILIAL F ON F.IDFILIAL = FR.IDFILIAL
                                        INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = F.IDFILIAL
                                        WHERE CURRENT_DATE BETWEEN DATE(FR.DATAINICIOVIGENCIA) AND COALESCE(FR.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND UF.IDUSUARIO = ? 
                                        AND F.IDFILIAL = ?";

            List<FilialRegiao> FilialRegioes = this.Select<FilialRegiao>(Consulta, new object[] { IDUsuario, IDFilial });

            if (FilialRegioes != null && FilialRegioes.Count > 0)
                return FilialRegioes.Select(p => p.idRegiao.Value).ToList();

            return new List<long>();
        }

        /// <summary>
        /// Yields text such as " P.IDPARCEIRO IN (...) " for alias P. The leading and trailing
        /// spaces let the text be appended directly after WHERE or AND. The region ids are joined
        /// with commas, so ids 3 and 7 become IN (3,7). Partners with no LOCAL row also pass,
        /// because the LEFT JOIN leaves L.IDLOCAL null.
        /// </summary>
        public string GetParceiroCondicaoTRR(string parceiroAlias)
        {
            return " " + parceiroAlias + @".IDPARCEIRO IN (
                                                        SELECT 
                                                            PARCEIRO.IDPARCEIRO 
                                                        FROM PARCEIRO 
                                                        LEFT JOIN LOCAL L ON L.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                        LEFT JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                        WHERE RL.IDREGIAO IN ("+String.Join(",",MobileContext.Instance.getIdsRegiaoTRR().ToArray())+@")
                                                        OR L.IDLOCAL IS NULL
                                                      ) ";
        }

        /// <summary>
        /// Applies the same region filter as GetParceiroCondicaoTRR, but tests the location alias's
        /// IDLOCAL. The subquery therefore selects L.IDLOCAL instead of the partner id.
        /// </summary>
        public string GetLocalCondicaoTRR(string localAlias)
        {
            return " " + localAlias + @".IDLOCAL IN (
                                                        SELECT 
                                                            L.IDLOCAL 
                                                        FROM PARCEIRO 
                                                        LEFT JOIN LOCAL L ON L.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                        LEFT JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                        WHERE RL.IDREGIAO IN (" + String.Join(",", MobileContext.Instance.getIdsRegiaoTRR().ToArray()) + @")
                                                        OR L.IDLOCAL IS NULL
                                                      ) ";
        }
    }
}
