/*
 * Reads and updates partner (PARCEIRO) rows in the local database, limited to what the signed-in
 * user, the current branch and the business group may see, all taken from MobileContext.Instance.
 * The two lookups by user both narrow partners through the LOCAL table: the list query uses the
 * SP_LOCALPORUSUARIO fragment, and the single-partner query inlines four unions that rebuild the
 * same kind of local set. The two lookups catch every exception, pass it to DCUtils.EnviaInsights
 * and return null. Beyond the lookups, the file bulk-lists unblocked producers, deletes a partner,
 * keeps a one-type link in PARCEIROTIPOPARCEIRO, and lists a partner's hierarchy group, which
 * findContatos merges with the partner's contact names.
 */
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.parceiro;
using CRM_Mobile.Domain;
using System.Collections.Generic;
using System.Linq;
namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository, IRepository<Parceiro>
    {
        /// <summary>
        /// Lists the partners visible to the current user in the current branch, optionally
        /// narrowed to a state, a city or both, and ordered by name. Returns null, not an empty
        /// list, when anything in building or running the query throws, so callers must check for
        /// null.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Parceiro>> findParceirosDoUsuarioPorCidadeAsync(long? idUnidadeFederativa, long? idCidade)
        {
            string sql = string.Empty;
            try
            {

                // SP_LOCALPORUSUARIO is a SQL fragment whose @IDUSUARIO token is swapped for the
                // current user id. The result is placed inside IN ({2}) below, so it must produce
                // a list of local ids.
                string LOCAISDOUSUARIO = SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
                string condicoesWhere = "";

                // Each filter is added only when its argument has a value, so passing null for
                // both returns all of the user's partners in the branch. For example,
                // idUnidadeFederativa 35 and idCidade null give the single clause " AND
                // UF.IDUNIDADEFEDERATIVA = 35 ".
                if (idUnidadeFederativa.HasValue)
                {
                    condicoesWhere += string.Format(" AND UF.IDUNIDADEFEDERATIVA = {0} ", idUnidadeFederativa.Value);
                }
                if (idCidade.HasValue)
                {
                    condicoesWhere += string.Format(" AND L.IDCIDADE = {0} ", idCidade.Value);
                }

                // The TRR restriction applies only when the context holds at least one TRR region
                // id. FilialRegiaoRepository builds it against the alias "L", which must match the
                // LOCAL alias in the query; otherwise {4} stays empty.
                string condicaoTrr = string.Empty;
                if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                {
                    condicaoTrr = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
                }

                // The placeholders are {0} the user id for the segment subquery, {1} the branch,
                // {2} the user's local ids, {3} the state and city filters, and {4} the TRR
                // clause. The segment subquery keeps, for each partner, only the SEGMENTACAO2 row
                // with the highest id, and only when that row belongs to the current user. The
                // inner join to LOCAL can produce one row per local, and DISTINCT also compares
                // L.DESCRICAO. A partner with several matching locals that have different
                // descriptions therefore appears once per description.
                sql = string.Format(
                    #region SQL
                    @"SELECT DISTINCT P.IDPARCEIRO,
                                         P.CODIGO,
                                         P.NUMEROMATRICULA,
                                         COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                         P.NOME,
                                         L.DESCRICAO AS LOCAL,
                                         P.DESCRICAO,
                                         P.DATAULTIMAATUALIZACAO,
                                         P.TIPOPESSOA,
                                         P.OBSERVACAO,
                                         P.DATACADASTRO, 
                                         P.EMAIL,
                                         P.HOMEPAGE,
                                         P.CHAVEERP,
                                         P.IDUSUARIOCRIACAO AS IDUSUARIOCRIACAO,
                                         P.IDUSUARIOALTERACAO AS IDUSUARIOALTERACAO,
                                         LC.IDLOCAL AS IDLOCAL,
                                         CASE 
                                           WHEN LC.IDLOCAL IS NOT NULL THEN (LC.DESCRICAO || ' - ' || LC.ENDERECO)
                                           ELSE NULL
                                         END AS LOCAL_ENDERECO,
                                         COALESCE(P.ATIVO, 1) AS ATIVO,
                                         SEG.DESCRICAO AS SEGMENTO
                                    FROM PARCEIRO P 
                                   INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL                                               
                                   INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO 
                                   INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                    LEFT JOIN CIDADE ON L.IDCIDADE = CIDADE.IDCIDADE   
                                    LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA    
                                    LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                    LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                                    LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO 
                                    LEFT JOIN (SELECT PPE.DESCRICAO, 
                                                      SEGMENTACAO2.IDPARCEIRO  
                                                 FROM SEGMENTACAO2
                                                 LEFT JOIN PERFILPOTENCIALECONOMICO PPE ON SEGMENTACAO2.IDPERFILPOTENCIALECONOMICO = PPE.IDPERFILPOTENCIALECONOMICO
                                                WHERE SEGMENTACAO2.IDSEGMENTACAO2 = (SELECT MAX(IDSEGMENTACAO2) AS IDSEGMENTACAO2 
                                                                                       FROM SEGMENTACAO2 SEG2 
                                                                                      WHERE SEG2.IDPARCEIRO = SEGMENTACAO2.IDPARCEIRO)
                                                                                        AND IDUSUARIO = {0}) SEG ON SEG.IDPARCEIRO = P.IDPARCEIRO  
                                   WHERE P.ELIMINADO = 0
                                     AND F.IDFILIAL = {1} 
                                     AND L.IDLOCAL IN ({2}) 
                                     {3}
                                     {4}
                                   ORDER BY P.NOME"
                                    #endregion SQL
, MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial(), LOCAISDOUSUARIO, condicoesWhere, condicaoTrr);

                // Everything is already inlined in the SQL, so no bind parameters are passed.
                return await base.SelectAsync<Parceiro>(sql, null, "");
            }
            catch (System.Exception ex)
            {
                // The exception is only reported. The method then returns null in place of a list.
                DCUtils.EnviaInsights(ex, null, null, null);
                return null;
            }
        }

        /// <summary>
        /// Loads one partner by id, but only if it has a local in the current user's scope and
        /// belongs to the current branch's business group. Returns null when no row matches or when
        /// the query throws.
        /// </summary>
        public Parceiro findParceiroDoUsuario(long idParceiro)
        {
            // The EXIBIR_CNPJ_LOCAL branch parameter decides how the default local is labelled.
            // Any failure while reading it is swallowed and leaves the plain description in use.
            bool CNPJLOCAL = false;
            try
            {
                // Only the exact string "1" turns the CNPJ label on. Any other value, including
                // null, leaves it off.
                CNPJLOCAL = "1".Equals(DCParametro.getParameterValue("EXIBIR_CNPJ_LOCAL", MobileContext.Instance.getIdFilial(), true));
            }
            catch
            {
            }

            // The values bind, in order, to the two trailing ? markers: P.IDPARCEIRO first, then
            // F.IDFILIAL. The user id and the label expression are inlined through string.Format
            // instead.
            var parameters = new object[] { idParceiro, MobileContext.Instance.getIdFilial() };
            Parceiro parceiro = null;
            try
            {
                // When CNPJLOCAL is true, {1} becomes a CASE that shows "CNPJ - description" if
                // the default local has a CNPJ and the bare description otherwise. MOTIVOBLOQUEIO
                // takes the most recent block reason by DATAHORACADASTRO. The IN subquery unions
                // four sources of locals: direct user-local links, cities of the user's regions
                // flagged ENVIAPARCEIROS, locals linked to those regions, and locals of the user's
                // branches flagged ENVIAUSUARIOS. Each source requires the user to be currently
                // valid as technician or seller, and the local to be active and not eliminated. A
                // null end date counts as open-ended, because COALESCE replaces it with
                // CURRENT_DATE. The WHERE on LC.IDLOCAL drops partners that have no local, even
                // though LC is joined with LEFT JOIN.
                parceiro = Select<Parceiro>(
                        string.Format(
                            #region SQL
                                        @"SELECT DISTINCT P.IDPARCEIRO,
                                                               P.CHAVEERP,
                                                               P.CODIGO,
                                                               P.NUMEROMATRICULA,
                                                               COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                                               P.NOME,
                                                               P.DESCRICAO,
                                                               P.DATAULTIMAATUALIZACAO,
                                                               P.TIPOPESSOA,
                                                               P.OBSERVACAO,
                                                               P.PARECERGERENTE,
                                                               P.IDUSUARIOULTIMAALTERACAOGERENTE AS IDUSUARIOULTIMAALTERACAOGERENTE,
                                                               UP.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                               P.PARECERCONSULTOR,
                                                               P.IDUSUARIOULTIMAALTERACAOCONSULTOR AS IDUSUARIOULTIMAALTERACAOCONSULTOR,
                                                               UG.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                               PS.NOME AS NOMEPARCEIROSUPERIOR,
                                                               P.IDPARCEIROSUPERIOR,
                                                               P.DATACADASTRO, 
                                                               P.EMAIL,
                                                               P.HOMEPAGE,
                                                               P.DATAVENCIMENTO,
                                                               P.IDLOCALPADRAO,
                                                               LC.IDLOCAL AS IDLOCAL,
                                                               P.DATAVENCIMENTO AS DATAVENCIMENTO,
                                                               P.IDUSUARIOCRIACAO AS IDUSUARIOCRIACAO,
                                                               P.IDUSUARIOALTERACAO AS IDUSUARIOALTERACAO,
                                                               CASE 
                                                                 WHEN LC.IDLOCAL IS NOT NULL THEN ({1} || ' - ' || LCP.ENDERECO)
                                                                 ELSE NULL
                                                               END AS LOCAL_ENDERECO,
                                                               COALESCE(P.ATIVO, 1) AS ATIVO,
                                                               COALESCE(P.CLIENTENAOCLIENTE, 0) AS CLIENTENAOCLIENTE,
                                                               COALESCE(P.PROSPECT, 0) AS PROSPECT,
                                                               COALESCE(P.BLOQUEADO, 0) AS BLOQUEADO,
                                                               COALESCE(P.UTILIZASERVICOMAQUINATERCEIRO, 0) AS UTILIZASERVICOMAQUINATERCEIRO,
                                                               COALESCE(P.PRESTASERVICOMAQUINATERCEIRO, 0) AS PRESTASERVICOMAQUINATERCEIRO,
                                                               P.FACEBOOK,
                                                               P.INSTAGRAM,
                                                               P.LINKEDIN,
                                                               P.REVENDA,
                                                               (SELECT MTB.MOTIVOBLOQUEIO  FROM MOTIVOBLOQUEIOPARCEIRO MTB WHERE MTB.IDPARCEIRO = P.IDPARCEIRO ORDER BY MTB.DATAHORACADASTRO DESC LIMIT 1 ) AS MOTIVOBLOQUEIO
                                                 FROM PARCEIRO P 
                                          
                                                LEFT JOIN PARCEIRO PS ON PS.IDPARCEIRO = P.IDPARCEIROSUPERIOR
                                                LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO) 
                                                LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO) 
                                                INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL                                               
                                                INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO
                                                LEFT  JOIN LOCAL LC ON LC.IDPARCEIRO = P.IDPARCEIRO
                                                LEFT JOIN LOCAL LCP ON LCP.IDLOCAL = P.IDLOCALPADRAO
                                                LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOGERENTE)
                                                LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                                                WHERE LC.IDLOCAL IN (
                                                                            
                                                     SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                      INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                      INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                      WHERE U.IDUSUARIO = {0}
                                                        AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                      UNION 
                                                     SELECT DISTINCT L.IDLOCAL FROM USUARIO U 
                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                      INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                                                      INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                      INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                      WHERE U.IDUSUARIO = {0}
                                                        AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                      UNION
                                                     SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                      INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                                                      INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                      INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                      WHERE U.IDUSUARIO = {0}
                                                        AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                      UNION 
                                                     SELECT DISTINCT L.IDLOCAL  FROM USUARIO U
                                                      INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                      INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                      WHERE U.IDUSUARIO = {0}
                                                        AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                        AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                            
                                                    ) AND P.IDPARCEIRO = ? AND F.IDFILIAL = ?",
                            MobileContext.Instance.getIdUsuario(), CNPJLOCAL ? @"CASE WHEN LCP.CNPJ IS NULL THEN LCP.DESCRICAO ELSE TRIM(LCP.CNPJ || ' - ' || COALESCE(LCP.DESCRICAO, '')) END" : "LCP.DESCRICAO"),
                              #endregion SQL

                              parameters, "ORDER BY P.NOME").FirstOrDefault();
                return parceiro;
            }
            catch (System.Exception ex)
            {
                // The exception is reported under the method name. parceiro is still null when
                // Select itself threw, so null is returned.
                DCUtils.EnviaInsights(ex, "findParceiroDoUsuario", null, null);
            }

            return parceiro;
        }

        /// <summary>
        /// Always reports true; the result does not reflect whether a row was found.
        /// </summary>
        public bool deleteParceiro(long idParceiro)
        {
            Delete("PARCEIRO", "IDPARCEIRO", idParceiro, true);
            return true;
        }

        /// <summary>
        /// Lists the active, non-eliminated partners of the current business group, ordered by name
        /// (column 2). A blocked partner is included only when it has a pending local change. Under
        /// sync version 1 that means a DCDATACHANGED row for it with COMMAND = 1; otherwise it
        /// means SYNCED = 0. A partner whose BLOQUEADO is null matches neither branch and is left
        /// out.
        /// </summary>
        public List<Parceiro> findProdutoresDesbloqueados()
        {
            var parameters = new object[] { MobileContext.Instance.getIdGrupoEmpresarial() };
            return Select<Parceiro>(string.Format(@"SELECT DISTINCT P.IDPARCEIRO,
                                                                           P.NOME,
                                                                           P.DESCRICAO,
                                                                           P.NUMEROMATRICULA,
                                                                           P.CODIGO,
                                                                           P.BLOQUEIO,
                                                                           COALESCE(P.NUMEROMATRICULA || '-','') || P.NOME AS MATRICULANOME
                                                             FROM PARCEIRO P
                                                             LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO)
                                                             LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO)
                                                            WHERE COALESCE(P.ATIVO, 1) = 1
                                                              AND (P.BLOQUEADO = 0
                                                               OR (P.BLOQUEADO = 1
   
                                                                 AND " + (DCUtils.VersaoSync() == 1 ? @"EXISTS (SELECT DCDC.ID FROM DCDATACHANGED DCDC
                                                                         WHERE DCDC.TABLENAME = 'PARCEIRO' AND
                                                                         DCDC.ID = P.IDPARCEIRO AND
                                                                         DCDC.COMMAND =1)" : "P.SYNCED = 0") +
                                                                   @"
                                                                     ))

                                                              AND P.IDGRUPOEMPRESARIAL = ?
                                                              AND P.ELIMINADO = 0 "),
                                                               parameters, "ORDER BY 2 ASC");
        }

        /// <summary>
        /// Keeps one tipo-parceiro link per partner. If any PARCEIROTIPOPARCEIRO row already exists
        /// for the partner, every such row is repointed to the new type and its start date is left
        /// alone. Otherwise a new row is inserted.
        /// </summary>
        public void associaTipoParceiro(long idParceiro, long idTipoParceiro)
        {

            // The query returns 1 when a link exists, so the scalar is greater than zero only in
            // that case.
            if (ExecuteScalar<decimal>("SELECT 1 FROM PARCEIROTIPOPARCEIRO WHERE IDPARCEIRO = ?", idParceiro, "") > 0)
            {
                var parameters = new object[] { idTipoParceiro, idParceiro };
                Execute("UPDATE PARCEIROTIPOPARCEIRO SET IDTIPOPARCEIRO = ? WHERE IDPARCEIRO = ?", parameters, true);
            }
            else
            {
                // The new key comes from DralaTra's id sequence for this table. The start of
                // validity is the context's current date and time. The parameter order must follow
                // the column list: partner, type, key, date.
                long id = DralaTra.getInstance().getNextID("PARCEIROTIPOPARCEIRO");
                var parameters = new object[] { idParceiro, idTipoParceiro, id, Contexto.Instance.DataHoraAtual };
                Insert("INSERT INTO PARCEIROTIPOPARCEIRO (IDPARCEIRO, IDTIPOPARCEIRO, IDPARCEIROTIPOPARCEIRO, DATAINICIOVIGENCIA) VALUES (?, ?, ?, ?)", parameters, true, true);
            }
        }

        /// <summary>
        /// Returns the partner's hierarchy group: its direct children, itself, its siblings under
        /// the same superior, and its superior. UNION removes repeats. For example, partner 10 with
        /// superior 5, sibling 11 and child 20 yields 5, 10, 11 and 20. A partner with no superior
        /// gets no siblings, because the join on a null IDPARCEIROSUPERIOR matches nothing.
        /// </summary>
        public List<Parceiro> findGrupoDoParceiro(long idParceiro)
        {
            // The same id is repeated once for each of the four ? markers in the union.
            var parameters = new object[] { idParceiro, idParceiro, idParceiro, idParceiro };

            // NOME is also returned as DESCRICAO, so callers that display the description see the
            // name.
            return Select<Parceiro>(
                string.Format(@"SELECT IDPARCEIRO, 
                                                                 NOME, 
                                                                 NOME AS DESCRICAO 
                                                            FROM (SELECT PARCEIRO.IDPARCEIRO, 
                                                                         PARCEIRO.NOME
                                                                    FROM PARCEIRO 
                                                                   WHERE PARCEIRO.IDPARCEIROSUPERIOR = ? 
                                                                  UNION 
                                                                  SELECT PARCEIRO.IDPARCEIRO, 
                                                                         PARCEIRO.NOME 
                                                                    FROM PARCEIRO 
                                                                   WHERE PARCEIRO.IDPARCEIRO = ? 
                                                                  UNION   
                                                                  SELECT PARCEIRO.IDPARCEIRO, 
                                                                         PARCEIRO.NOME 
                                                                    FROM PARCEIRO 
                                                                   INNER JOIN PARCEIRO PARC ON PARCEIRO.IDPARCEIROSUPERIOR = PARC.IDPARCEIROSUPERIOR 
                                                                   WHERE PARC.IDPARCEIRO = ? 
                                                                  UNION   
                                                                  SELECT PARCEIRO.IDPARCEIRO, 
                                                                         PARCEIRO.NOME 
                                                                    FROM PARCEIRO 
                                                                   INNER JOIN PARCEIRO PARC ON PARCEIRO.IDPARCEIRO = PARC.IDPARCEIROSUPERIOR  
                                                                   WHERE PARC.IDPARCEIRO = ?)"),
                            parameters, " ORDER BY NOME ");
        }

        /// <summary>
        /// Merges the names of the partner's hierarchy group with the names of contacts registered
        /// directly on this partner. Contacts of other group members are not included. Duplicate
        /// names are kept.
        /// </summary>
        public List<string> findContatos(long idParceiro)
        {
            List<Parceiro> subParceiros = findGrupoDoParceiro(idParceiro);
            List<string> contatos = new List<string>();


            foreach (Parceiro local in subParceiros)
            {
                // The loop variable is named local but holds a group partner; only its name is
                // taken.
                contatos.Add(local.nome);
            }



            // Only IDCONTATO and NOME are selected, so the other Contato fields stay at their
            // defaults.
            foreach (Contato pessoa in Select<Contato>(
                        @"SELECT IDCONTATO IDCONTATO,      
                                                              NOME NOME
                                                         FROM CONTATO 
                                                        WHERE IDPARCEIRO = ? ", idParceiro, ""))
            {
                contatos.Add(pessoa.nome);
            }

            // Sorting uses the default string comparer, which interleaves partner names and
            // contact names.
            contatos.Sort();
            return contatos;
        }

        /// <summary>
        /// Reads only the observation text of one partner. The Parceiro object is partly filled,
        /// since just OBSERVACAO is selected.
        /// </summary>
        public string findObservacaoParceiro(long idParceiro)
        {

            var observacao = Select<Parceiro>(@"SELECT PARCEIRO.OBSERVACAO 
                                                      FROM PARCEIRO  
                                                     WHERE PARCEIRO.IDPARCEIRO = ? ",
                                                     idParceiro, "").FirstOrDefault();

            // Null either when no partner has this id or when its observation is null; callers
            // cannot tell the two cases apart.
            return observacao?.observacao;

        }
    }
}
