/*
 * Queries the partners (PARCEIRO rows) that the session user may see, plus two reads of
 * CONFIGURACOES. Most finders here only fix flags and forward to a query builder. The async
 * builder grows its SQL text and a positional argument array side by side, so every placeholder it
 * appends must get a value appended at the same point. Session state (user id, branch id, TRR
 * region ids) is read from MobileContext.Instance on each call, so results follow the logged-in
 * user and the selected branch. Visibility rests on a set of locals the user reaches through
 * direct links, regions, region cities and branches, each bounded by validity periods checked
 * against CURRENT_DATE; GetIDLocalPadrao and findParceirosDoUsuarioCidadeNome rebuild that set
 * with the user id written into the SQL text instead of bound.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.parceiro;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.configuracao;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository, IRepository<Parceiro>
    {
        /// <summary>
        /// Returns the CONFIGURACOES rows whose CHAVE is one of twelve fixed keys. There is no
        /// IDUSUARIO filter, so the rows of every user stored under those keys come back; IDUSUARIO
        /// is selected so they can be told apart. A key with no row adds nothing, so an empty list
        /// means none of the keys has a row.
        /// </summary>
        public List<Configuracao> GetAdicionarParametroProdutor()
        {
            // string.Format gets no arguments here and the text has no braces, so the SQL is used
            // exactly as written; a brace added later would be read as a format item.
            var sql = string.Format (@"SELECT IDCONFIGURACAO, 
                                            CHAVE, 
                                            VALOR, 
                                            IDUSUARIO
                            FROM CONFIGURACOES
                            WHERE CHAVE IN ('SOCIO','BENS','RECEITAS','REFERENCIAS','GARANTIAS','CONTATOS','MAQUINARIO','OBRAS','PROPRIEDADE','REBANHO','FLORESTA','FORNECEDOR')");
            return Select<Configuracao>(sql);
        }

        /// <summary>
        /// Reads only the VALOR column of the FORNECEDOR configuration rows, for every user; the
        /// other Configuracao columns are not selected, so they are not filled from the table. The
        /// IN list holds a single key, so it acts as an equality test.
        /// </summary>
        public List<Configuracao> GetValidarNenhumRegistroFornecedor()
        {
            var sql = "SELECT VALOR FROM CONFIGURACOES " +
                      " WHERE CHAVE IN ('FORNECEDOR') ";
            return Select<Configuracao>(sql);
        }

        /// <summary>
        /// Builds and runs one statement made of two SELECTs joined by UNION. The first returns
        /// partners of the session branch whose default local is in the user's local set,
        /// optionally narrowed by id, name filter, superior and city. The second returns partners
        /// whose superior partner belongs to a user with an SPO row for the branch. Each optional
        /// piece appends SQL text and its bound value at the same moment, because the placeholders
        /// are bound by position.
        /// </summary>
        private async Task<List<Parceiro>> findParceirosDoUsuarioEUsuarioSuperiorAsync(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = false, long? IdCidade = null, bool usarCondicaoTRR = true, int limit = 0, bool ConsultarLead = false, long? IDLead = null, bool RevendaAtivo = false, bool EGestaoOportunidade = false)
        {
            // Format item {0} writes the session user id into ORDEM, {2} inserts the
            // GetFiltroTipoBuscaLocal() text after the FILIAL join, and {1} inserts the TRR local
            // condition only when usarCondicaoTRR is set and the session has TRR regions. ORDEM is
            // 1 when the partner's superior equals the user id and 2 otherwise: for user 5,
            // IDPARCEIROSUPERIOR 5 gives 1, while 8 or NULL give 2 because NULL = 5 is not true.
            // The {1} text starts with AND and sits before WHERE, so it extends the ON clause of
            // the join text just ahead of it.
            var m = string.Format(@"SELECT DISTINCT P.IDPARCEIRO,
                                                              P.CODIGO,
                                                              P.NUMEROMATRICULA,
                                                              COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                                              P.NOME,
                                                              CASE WHEN P.IDPARCEIROSUPERIOR = {0} 
                                                                   THEN 1
                                                                   ELSE 2
                                                              END AS ORDEM,
                                                              P.DESCRICAO,
                                                              CASE WHEN cast(strftime('%Y',P.DATAULTIMAATUALIZACAO) as integer) < 1900 THEN NULL ELSE P.DATAULTIMAATUALIZACAO END AS DATAULTIMAATUALIZACAO,
                                                              P.TIPOPESSOA,
                                                              P.OBSERVACAO,
                                                              P.PARECERGERENTE,
                                                              P.IDUSUARIOULTIMAALTERACAOGERENTE AS IDUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                              UP.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                              P.PARECERCONSULTOR,
                                                              P.IDUSUARIOULTIMAALTERACAOCONSULTOR AS IDUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                              UG.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                              P.IDPARCEIROSUPERIOR,
                                                              P.DATACADASTRO,
                                                              P.EMAIL,
                                                              P.HOMEPAGE,
                                                              P.IDLOCALPADRAO,
                                                              P.CHAVEERP,
                                                              P.RECEBEPREMIACAO,
                                                              P.BLOQUEADO,
                                                              P.CLIENTENAOCLIENTE,
                                                              P.PROSPECT,
                                                              COALESCE(P.ATIVO, 1) AS ATIVO,
                                                              COALESCE(P.IDUSUARIOCRIACAO, 0) AS IDUSUARIOCRIACAO,
                                                              COALESCE(P.IDUSUARIOALTERACAO, 0) AS IDUSUARIOALTERACAO
                                                FROM PARCEIRO P 
                                                LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO) 
                                                LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO) 
                                                LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO
                                                LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOGERENTE)
                                                LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                                                INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                                INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO
                                                {2}
                                               {1}
                                                    WHERE F.IDFILIAL = ?  ", MobileContext.Instance.getIdUsuario(),
                                                                               usarCondicaoTRR && MobileContext.Instance.getIdsRegiaoTRR().Count > 0 ? " AND " + (new FilialRegiaoRepository()).GetLocalCondicaoTRR("L") : "",
                                                                                                           GetFiltroTipoBuscaLocal());
            // The array mirrors the placeholders in text order: F.IDFILIAL, the optional id or
            // name value, the optional superior id, four user ids for the local subquery, the
            // optional city, and finally the SPO branch id. For idParceiro 42,
            // somentedoUsuarioSuperior true and IdCidade 7, it ends as [filial, serialized list of
            // 42, user, user, user, user, user, 7, filial], which is nine values.
            object[] args = null;
            // An id takes precedence: when idParceiro is given, nome is ignored even if filled,
            // and only one filter value follows the branch id.
            if (idParceiro != null)
            {
                // The GetParceiroFiltros text is bound to the column P.IDPARCEIRO. The code
                // supplies exactly one value for it, the serialized one-element id list, right
                // after the branch id.
                m = m + " AND " + GetParceiroFiltros("", "", "P.IDPARCEIRO", null, true);
                List<long> id = new List<long>() { (long)idParceiro };
                args = new object[] { MobileContext.Instance.getIdFilial(), id.JsonrizeWithoutSearch() };
            }
            else if (nome != null && nome != "")
            {
                // The filter key is chosen by priority: ConsultarLead first, then RevendaAtivo,
                // then EGestaoOportunidade, else EXIBIR_CLIENTES_GERENTE. For example,
                // ConsultarLead false with RevendaAtivo and EGestaoOportunidade both true picks
                // EXIBIR_CLIENTES_REVENDA_ATIVO. getSQLCondicoes receives P, the PARCEIRO alias of
                // the first SELECT.
                m = m + " AND " + GetParceiroFiltros(nome, ConsultarLead == true ? "EXIBIR_CLIENTES_LEAD" : (RevendaAtivo == true ? "EXIBIR_CLIENTES_REVENDA_ATIVO" : (EGestaoOportunidade == true ? "GESTAO_OPORTUNIDADE" : "EXIBIR_CLIENTES_GERENTE"))).getSQLCondicoes("P");
                // A null or empty nome skips this branch, so an empty search lists everything the
                // other filters allow; otherwise the serialized name is the one value for the
                // filter text.
                args = new object[] { MobileContext.Instance.getIdFilial(), nome.JsonrizeWithoutSearch() };
            }
            else
            {
                // With neither an id nor a name, only the branch id is bound at this point,
                // matching the single ? written so far.
                args = new object[] { MobileContext.Instance.getIdFilial() };
            }
            if (somentedoUsuarioSuperior)
            {
                // Limits the result to partners whose superior is the current user (as ORDEM above
                // compares it); its value takes the marker's place, before the four user ids.
                m += "\r\n            AND P.IDPARCEIROSUPERIOR = :idUsuarioSuperiorFinanceiro ";
                args = args.Concat(new object[] { MobileContext.Instance.getIdUsuario() }).ToArray();
            }
            // Awaited before the statement runs. It is given the PARCEIRO table and its
            // IDLOCALPADRAO column, which is the column the IN test appended next compares.
            await CreateTableIndexIfNotExistsAsync("PARCEIRO", ParceiroEntity.Columns.IDLOCALPADRAO, ParceiroEntity.Columns.IDLOCALPADRAO);
            // Restricts the first SELECT to partners whose default local is in the user's local
            // set. That set is the union of four sources: locals linked directly (USUARIOLOCAL),
            // locals in cities of the user's regions flagged ENVIAPARCEIROS, locals linked to
            // those regions (REGIAOLOCAL), and locals of branches linked with ENVIAUSUARIOS. Each
            // link must be valid today, and the user needs a started technician or seller period,
            // where a NULL end means open. The local must be active (NULL counts as active) and
            // not eliminated. A partner with no default local is compared as -1. Eliminated and
            // anonymized partners are dropped from this SELECT.
            m += " AND COALESCE(P.IDLOCALPADRAO, -1) IN (SELECT DISTINCT L.IDLOCAL FROM USUARIO U INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE) INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL WHERE U.IDUSUARIO = ?\r\n" +
                                                                                         "    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL \r\n" +
                                                                                         "    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) \r\n" +
                                                                                         "    AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL \r\n" +
                                                                                         "    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE))) " +
                                                                                         "    AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 UNION SELECT DISTINCT L.IDLOCAL FROM USUARIO U INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE) INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE) INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE WHERE U.IDUSUARIO = ? \r\n" +
                                                                                         "    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL \r\n" +
                                                                                         "    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) \r\n" +
                                                                                         "    AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL \r\n" +
                                                                                         "    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))) " +
                                                                                         "    AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 UNION SELECT DISTINCT L.IDLOCAL FROM USUARIO U INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE) INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE) INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL WHERE U.IDUSUARIO = ? \r\n" +
                                                                                         "    AND((U.DATAINICIOVIGENCIATECNICO IS NOT NULL \r\n" +
                                                                                         "    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) \r\n" +
                                                                                         "    AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL \r\n" +
                                                                                         "    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))) " +
                                                                                          "    AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 UNION SELECT DISTINCT L.IDLOCAL FROM USUARIO U INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE) INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL WHERE U.IDUSUARIO = ? \r\n" +
                                                                                         "    AND((U.DATAINICIOVIGENCIATECNICO IS NOT NULL \r\n" +
                                                                                         "    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO)  \r\n" +
                                                                                         "    AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL \r\n" +
                                                                                         "    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) \r\n" +
                                                                                         "    AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))) " +
                                                                                         "    AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0) " +
                                                        "AND P.ELIMINADO = 0 " +
                                                        "AND COALESCE(P.ANONIMIZADO, 0) = 0";
            // Supplies one user id for each U.IDUSUARIO = ? in the four subquery branches, in
            // order. They go after the optional id, name and superior values because those
            // placeholders appear earlier in the text.
            args = args.Concat(new object[] { MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdUsuario() }).ToArray();
            // Appended after the subquery, so its placeholder follows the four user ids. This line
            // and the next must test IdCidade the same way, or later values shift by one; IdCidade
            // 7 adds a single 7 just before the SPO branch id.
            m += IdCidade != null ? " AND L.IDCIDADE = ? " : "";
            args = IdCidade != null ? args.Concat(new object[] { IdCidade }).ToArray() : args;
            // Awaited before the second SELECT is appended. It concerns the SPO table, which that
            // SELECT joins on IDFILIAL, TABELAORIGEM, CAMPORIGEM and IDREGISTROORIGEM.
            await CreateTableIndexIfNotExistsAsync("SPO", "", "FILIAL, TABELAORIGEM, CAMPORIGEM");
            // UNION removes rows that are identical in every column across both SELECTs. The
            // second SELECT gives ORDEM 3 and the first gives 1 or 2, so a partner matched by both
            // comes back as two rows. Both SELECTs must keep the same number and order of columns.
            m += "\r\n UNION \r\n";
            // The second SELECT returns partners whose superior partner is the IDPARCEIRO of a
            // user with an SPO row (TABELAORIGEM Usuario, CAMPORIGEM IDPARCEIRO) for the session
            // branch, and whose default local belongs to that branch. It does not apply the user's
            // local set or the id, name, superior or city filters. MATRICULANOME joins
            // NUMEROMATRICULA and NOME, so 123 and X give 123-X, while a NULL NUMEROMATRICULA
            // gives just X. A DATAULTIMAATUALIZACAO whose year is below 1900 comes back as NULL.
            // The TRR text follows SPO's ON conditions, so it becomes part of that ON clause.
            m += "SELECT DISTINCT P.IDPARCEIRO,        \r\n" +
                "              P.CODIGO,\r\n" +
                "              P.NUMEROMATRICULA,\r\n" +
                "              COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, \r\n" +
                "              P.NOME,\r\n" +
                "              3 AS ORDEM,\r\n" +
                "              P.DESCRICAO,\r\n" +
                "               CASE WHEN cast(strftime('%Y',P.DATAULTIMAATUALIZACAO) as integer) < 1900 THEN NULL ELSE P.DATAULTIMAATUALIZACAO END AS DATAULTIMAATUALIZACAO,\r\n" +
                "              P.TIPOPESSOA,\r\n" +
                "              P.OBSERVACAO,\r\n" +
                "              P.PARECERGERENTE,\r\n" +
                "              P.IDUSUARIOULTIMAALTERACAOGERENTE AS IDUSUARIOULTIMAALTERACAOPARECERGERENTE,\r\n" +
                "              UP.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,\r\n" +
                "              P.PARECERCONSULTOR,\r\n" +
                "              P.IDUSUARIOULTIMAALTERACAOCONSULTOR AS IDUSUARIOULTIMAALTERACAOPARECERCONSULTOR,\r\n" +
                "              UG.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,\r\n" +
                "              P.IDPARCEIROSUPERIOR,\r\n" +
                "              P.DATACADASTRO,\r\n" +
                "              P.EMAIL,\r\n" +
                "              P.HOMEPAGE,\r\n" +
                "              P.IDLOCALPADRAO,\r\n" +
                "              P.CHAVEERP,\r\n" +
                "              P.RECEBEPREMIACAO,\r\n" +
                "              P.BLOQUEADO,\r\n" +
                "              P.CLIENTENAOCLIENTE,\r\n" +
                "              P.PROSPECT,\r\n" +
                "              COALESCE(P.ATIVO, 1) AS ATIVO,\r\n" +
                "              COALESCE(P.IDUSUARIOCRIACAO, 0) AS IDUSUARIOCRIACAO,\r\n" +
                "              COALESCE(P.IDUSUARIOALTERACAO, 0) AS IDUSUARIOALTERACAO                                                 \r\n" +
                "FROM PARCEIRO P \r\n" +
                "LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO) \r\n" +
                "LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO) \r\n" +
                "LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOGERENTE)\r\n" +
                "LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOCONSULTOR)\r\n" +
                "INNER JOIN LOCAL L ON (L.IDLOCAL = P.IDLOCALPADRAO) \r\n" +
                "INNER JOIN USUARIO U ON U.IDPARCEIRO = P.IDPARCEIROSUPERIOR \r\n" +
                "INNER JOIN SPO ON SPO.IDFILIAL = ? AND SPO.TABELAORIGEM = 'Usuario' AND SPO.CAMPORIGEM = 'IDPARCEIRO' AND SPO.IDREGISTROORIGEM = U.IDUSUARIO AND SPO.IDFILIAL = L.IDFILIAL " +
                (usarCondicaoTRR && MobileContext.Instance.getIdsRegiaoTRR().Count > 0 ? " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L") : "") + "  ";
            // Binds the ? in SPO.IDFILIAL = ?, the last placeholder in the statement, so it must
            // stay the final value appended.
            args = args.Concat(new object[] { MobileContext.Instance.getIdFilial() }).ToArray();
            // ORDER BY 2 sorts the whole union by the second column, P.CODIGO; ORDEM is returned
            // but not used for sorting here.
            m += " ORDER BY 2  ";

            // The statement runs through the synchronous Select; the only awaited work in this
            // method is the two index calls.
            return Select<Parceiro>(m, args);
        }
        /// <summary>
        /// Returns partner idParceiro's default local when that local is in the local set of user
        /// idUsuario, or -1 otherwise. The user id is written into the SQL text four times, while
        /// idParceiro is bound to the single ?.
        /// </summary>
        public long GetIDLocalPadrao(long idParceiro, long idUsuario)
        {
            // This local set differs from the builder's in two ways. A NULL start or end of the
            // technician or seller period counts as today, so a user with no period at all still
            // passes. Locals are not checked for ATIVO or ELIMINADO.
            List<Parceiro> outObject = Select<Parceiro>(String.Format(@"SELECT * FROM PARCEIRO 
                                                               WHERE IDPARCEIRO = ?
                                                                AND COALESCE(IDLOCALPADRAO, -1) IN (SELECT DISTINCT L.IDLOCAL
                                                                                                       FROM USUARIO U
                                                                                                      INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO
                                                                                                                                AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                      INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                                                                      WHERE U.IDUSUARIO = {0}
                                                                        AND(CURRENT_DATE BETWEEN DATE(COALESCE(U.DATAINICIOVIGENCIATECNICO, CURRENT_DATE)) AND DATE(COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))
                                                               
                                                                          OR CURRENT_DATE BETWEEN DATE(COALESCE(U.DATAINICIOVIGENCIAVENDEDOR, CURRENT_DATE)) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                                     UNION
                                                                                                     SELECT DISTINCT L.IDLOCAL
                                                                                                       FROM USUARIO U
                                                                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO
                                                                                                                                 AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                      INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                                                                                                      INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                      INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                                                                      WHERE U.IDUSUARIO = {1}
                                                                        AND(CURRENT_DATE BETWEEN DATE(COALESCE(U.DATAINICIOVIGENCIATECNICO, CURRENT_DATE)) AND DATE(COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))
                                                               
                                                                          OR CURRENT_DATE BETWEEN DATE(COALESCE(U.DATAINICIOVIGENCIAVENDEDOR, CURRENT_DATE)) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                                     UNION
                                                                                                     SELECT DISTINCT L.IDLOCAL
                                                                                                       FROM USUARIO U
                                                                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO
                                                                                                                              AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA)AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                      INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                                                                                                      INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO
                                                                                                                               AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                      INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                                                                      WHERE U.IDUSUARIO = {2}
                                                                        AND(CURRENT_DATE BETWEEN DATE(COALESCE(U.DATAINICIOVIGENCIATECNICO, CURRENT_DATE)) AND DATE(COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))
                                                               
                                                                          OR CURRENT_DATE BETWEEN DATE(COALESCE(U.DATAINICIOVIGENCIAVENDEDOR, CURRENT_DATE)) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                                                                     UNION
                                                                                                     SELECT DISTINCT L.IDLOCAL
                                                                                                       FROM USUARIO U
                                                                                                      INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO
                                                                                                                              AND UF.ENVIAUSUARIOS = 1
                                                                                                                              AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                                      INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                                                                      WHERE U.IDUSUARIO = {3}
                                                                        AND(CURRENT_DATE BETWEEN DATE(COALESCE(U.DATAINICIOVIGENCIATECNICO, CURRENT_DATE)) AND DATE(COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))
                                                               
                                                                          OR CURRENT_DATE BETWEEN DATE(COALESCE(U.DATAINICIOVIGENCIAVENDEDOR, CURRENT_DATE)) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))))",
                                                                          idUsuario,
                                                                          idUsuario,
                                                                          idUsuario,
                                                                          idUsuario), idParceiro);
            // For user 5 and partner 42 whose default local 10 is reachable by user 5, the row is
            // found and 10 is returned. If the local is 11 and lies outside the set, no row is
            // found and the result is -1.
            if (outObject != null && outObject.Count > 0)
            {
                // A row whose IDLOCALPADRAO is NULL also yields -1, so -1 covers both the no-row
                // case and the no-local case.
                return (outObject.First().idLocalPadrao ?? -1);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// The Obsolete attribute makes every caller compile with a warning that points to the
        /// async method.
        /// </summary>
        [Obsolete("Use o metodo async")]
        public List<Parceiro> findParceirosDoUsuario(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = false, int limit = 0)
        {
            // Forwards with no city filter, the TRR condition on and ConsultarLead false; the
            // remaining arguments come from the caller.
            return findParceirosDoUsuarioEUsuarioSuperior(idParceiro, nome, mostrarSomenteAtivos, somentedoUsuarioSuperior, null, true, limit, false);
        }

        /// <summary>
        /// The partners of the user in session (idUsuario names no other: the device holds only its
        /// user's partners) whose name holds nomePesquisa, active only. The device's partner rows
        /// keep no social name, relation or grouping, so trazerNomeSocial, somenteParceiroRelacao
        /// and agrupamentoId narrow nothing.
        /// </summary>
        public List<Parceiro> findParceirosDoUsuario(long? idUsuario, string nomePesquisa, bool trazerNomeSocial, bool somenteParceiroRelacao, long agrupamentoId)
        {
            // A null nomePesquisa is passed on as an empty string. The other arguments are fixed:
            // no partner id, no superior restriction, no city, TRR on and no limit.
            return findParceirosDoUsuarioEUsuarioSuperior(null, nomePesquisa ?? string.Empty, true, false, null, true, 0, false);
        }

        public async Task<List<Parceiro>> findParceirosDoUsuarioAsync(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = false, long? IDLead = null)
        {
            // Keeps the caller's somentedoUsuarioSuperior, passes no city filter, a limit of 0 and
            // RevendaAtivo false, and forwards IDLead.
            return await findParceirosDoUsuarioEUsuarioSuperiorAsync(idParceiro, nome, mostrarSomenteAtivos, somentedoUsuarioSuperior, null, true, 0, false, IDLead, false);
        }

        public List<com.pelnedex.crm.domain.parceiro.Parceiro> findParceirosDoUsuarioSuperior(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IdCidade = null, int limit = 0, bool ConsultarLead = false)
        {

            // Always sets somentedoUsuarioSuperior, so the first SELECT keeps only partners whose
            // superior is the session user.
            return findParceirosDoUsuarioEUsuarioSuperior(idParceiro, nome, mostrarSomenteAtivos, true, IdCidade, true, limit, ConsultarLead);
        }

        public List<com.pelnedex.crm.domain.parceiro.Parceiro> findParceirosDoUsuarioSuperiorOportunidade(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IdCidade = null, int limit = 0, bool ConsultarLead = false)
        {
            // Uses the same fixed flags as findParceirosDoUsuarioSuperior, but forwards to
            // findParceirosDoUsuarioEUsuarioSuperiorOportunidade instead.
            return findParceirosDoUsuarioEUsuarioSuperiorOportunidade(idParceiro, nome, mostrarSomenteAtivos, true, IdCidade, true, limit, ConsultarLead);
        }


        public async Task<List<Parceiro>> FindParceirosDoUsuarioSuperiorAsync(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IdCidade = null, int limit = 0, bool ConsultarLead = false, bool RevendaAtivo = false, bool EGestaoOportunidade = false)
        {

            // somentedoUsuarioSuperior is fixed to true. RevendaAtivo and EGestaoOportunidade are
            // passed by name because IDLead sits before them in the builder's parameter list and
            // stays null. Those two flags only matter when nome is used, since there they pick the
            // filter key.
            return await findParceirosDoUsuarioEUsuarioSuperiorAsync(idParceiro, nome, mostrarSomenteAtivos, true, IdCidade, true, limit, ConsultarLead, RevendaAtivo: RevendaAtivo, EGestaoOportunidade: EGestaoOportunidade);
        }

        public async Task<List<Parceiro>> findParceiroUsuarioSuperiorAsync(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IdCidade = null, int limit = 0, bool ConsultarLead = false, bool RevendaAtivo = false, bool EGestaoOportunidade = false)
        {

            // Forwards exactly the same arguments as FindParceirosDoUsuarioSuperiorAsync, so both
            // return the same rows for the same input.
            return await findParceirosDoUsuarioEUsuarioSuperiorAsync(idParceiro, nome, mostrarSomenteAtivos, true, IdCidade, true, limit, ConsultarLead, RevendaAtivo: RevendaAtivo, EGestaoOportunidade: EGestaoOportunidade);
        }

        public List<com.pelnedex.crm.domain.parceiro.Parceiro> findParceirosDoUsuarioSuperiorAgenda(string nome = null, int limit = 0, bool ConsultarLead = false)
        {
            // Starts as false, which is also the result when reading the parameter throws, because
            // the empty catch below leaves it unchanged.
            bool MostrarParceiroSuperior = false;
            try
            {
                var existeConfigParceiroSuperiorEconomico = DCParametro.getParameterValue("EXIBIR_PARCEIROSUPERIOR", MobileContext.Instance.getIdFilial());
                // Only the exact text 1 turns the superior restriction on; a NULL value is treated
                // as 0, and 0 or any other value keeps it off.
                MostrarParceiroSuperior = (existeConfigParceiroSuperiorEconomico ?? "0").Equals("1");
            }
            catch
            {
            }

            // The parameter decides somentedoUsuarioSuperior: 1 narrows the list to partners whose
            // superior is the session user, and anything else shows every partner the user can
            // see.
            return findParceirosDoUsuarioEUsuarioSuperior(null, nome, true, MostrarParceiroSuperior, null, true, limit, ConsultarLead);
        }

        public async Task<List<Parceiro>> findParceirosDoUsuarioSuperiorAgendaAsync(string nome = null, int limit = 0, bool ConsultarLead = false)
        {
            bool MostrarParceiroSuperior = false;
            try
            {
                // Reads EXIBIR_PARCEIROSUPERIOR for the session branch the same way as the
                // synchronous method: only exact 1 enables it, and a missing value or an exception
                // leaves it off.
                var existeConfigParceiroSuperiorEconomico = DCParametro.getParameterValue("EXIBIR_PARCEIROSUPERIOR", MobileContext.Instance.getIdFilial());
                MostrarParceiroSuperior = (existeConfigParceiroSuperiorEconomico ?? "0").Equals("1");
            }
            catch
            {
            }

            // Binds no partner id and no name, so the builder starts its argument array with the
            // branch id alone.
            return await findParceirosDoUsuarioEUsuarioSuperiorAsync(null, null, true, MostrarParceiroSuperior, null, true, limit, ConsultarLead);
        }

        /// <summary>
        /// Lists partners of the session branch that own a local (LOCAL.IDPARCEIRO) inside the
        /// user's local set, optionally filtered by city description and optionally showing the
        /// local description. It returns null, not an empty list, when the query or the TRR lookup
        /// throws.
        /// </summary>
        public List<Parceiro> findParceirosDoUsuarioCidadeNome(string Cidade = "", bool ExibirLocal = false)
        {
            // The branch id fills F.IDFILIAL = ?, the first placeholder. The city pattern, when
            // present, is the second, because FilterCidade is appended after that text.
            var args = new object[] { MobileContext.Instance.getIdFilial() };
            List<Parceiro> outObject = null;

            string FilterCidade = string.Empty;
            string SelectColumnLocal = " NULL as LOCAL ";
            string _InnerCidade = "";
            if (Cidade != null && Cidade != "")
            {
                // Does a contains-match: city X becomes %X%, so LIKE finds it anywhere in
                // CD.DESCRICAO, and % or _ typed in the city also act as wildcards. The CIDADE
                // join is added only here, so CD exists only with this filter, and the WHERE test
                // on CD.DESCRICAO drops locals that have no city.
                FilterCidade += " AND CD.DESCRICAO LIKE ? ";
                args = args.Concat(new object[] { "%" + Cidade + "%" }).ToArray();
                _InnerCidade = " LEFT JOIN CIDADE CD ON CD.IDCIDADE = L.IDCIDADE ";
            }

            if (ExibirLocal)
            {
                // With ExibirLocal, each owned local's description is a column, so a partner with
                // two qualifying locals returns two rows. Without it, LOCAL is NULL and DISTINCT
                // folds those rows unless their segment data differs.
                SelectColumnLocal = "  L.DESCRICAO as LOCAL ";
            }

            try
            {
                string FilterRegiao = string.Empty;
                // The TRR condition on alias L is added only when the session has TRR regions. It
                // is built inside the try, so a failure here is caught and reported like a query
                // failure.
                if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                {
                    FilterRegiao = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
                }

                // {0} writes the session user id into all four subquery branches, {1} is the LOCAL
                // column and {2} the optional CIDADE join. Inside the subquery, L names its own
                // LOCAL rows and shadows the outer L. The outer L is a local owned by the partner,
                // while LC is the partner's default local, used for IDLOCAL and for LOCAL_ENDERECO
                // (description, dash, address; NULL with no default local). DATAVENCIMENTO falls
                // back to today when NULL. SEGMENTO comes through SEGMENTACAO2, so several segment
                // rows can repeat a partner.
                var sql = String.Format(@"SELECT DISTINCT P.IDPARCEIRO,
                                                               P.CODIGO,
                                                               P.NUMEROMATRICULA,
                                                               COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                                               P.NOME,
                                                               {1},
                                                               P.DESCRICAO,
                                                               CASE WHEN cast(strftime('%Y',P.DATAULTIMAATUALIZACAO) as integer) < 1900 THEN NULL ELSE P.DATAULTIMAATUALIZACAO END AS DATAULTIMAATUALIZACAO,
                                                               P.TIPOPESSOA,
                                                               P.OBSERVACAO,
                                                               P.PARECERGERENTE,
                                                               P.IDUSUARIOULTIMAALTERACAOGERENTE AS IDUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                               UP.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                                               P.PARECERCONSULTOR,
                                                               P.IDUSUARIOULTIMAALTERACAOCONSULTOR AS IDUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                               UG.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                                               P.IDPARCEIROSUPERIOR,
                                                               P.DATACADASTRO,
                                                               P.EMAIL,
                                                               P.HOMEPAGE,
                                                               P.IDLOCALPADRAO,
                                                               P.CHAVEERP,
                                                               P.RECEBEPREMIACAO,
                                                               P.BLOQUEADO,
                                                               P.CLIENTENAOCLIENTE,
                                                               P.PROSPECT,
                                                               LC.IDLOCAL AS IDLOCAL,
                                                               CASE 
                                                                 WHEN LC.IDLOCAL IS NOT NULL THEN (LC.DESCRICAO || ' - ' || LC.ENDERECO)
                                                                 ELSE NULL
                                                               END AS LOCAL_ENDERECO,
                                                               COALESCE(P.ATIVO, 1) AS ATIVO,
                                                               COALESCE(P.DATAVENCIMENTO, CURRENT_DATE) AS DATAVENCIMENTO,
                                                               P.IDUSUARIOCRIACAO AS IDUSUARIOCRIACAO,
                                                               P.IDUSUARIOALTERACAO AS IDUSUARIOALTERACAO,
                                                               PPE.DESCRICAO AS SEGMENTO
                                                 FROM PARCEIRO P 
                                                 LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO) 
                                                 LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO) 
                                                 LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO
                                                 LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOGERENTE)
                                                 LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                                                 INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                                 INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO                                                
                                                 INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO

                                                 LEFT JOIN SEGMENTACAO2 SEG ON SEG.IDPARCEIRO = P.IDPARCEIRO
                                                 LEFT JOIN PERFILPOTENCIALECONOMICO PPE ON SEG.IDPERFILPOTENCIALECONOMICO = PPE.IDPERFILPOTENCIALECONOMICO
                                                 

                                                 {2}
                                                     WHERE L.IDLOCAL IN (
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
                                                         WHERE U.IDUSUARIO = {0} -- AND L.IDLOCAL NOT IN (SELECT IDLOCAL FROM FILIAL) (comentado para desfazer tarefa #8457) 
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
                                                          AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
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

                                                        ) 
                                                AND P.ELIMINADO = 0
                                                AND COALESCE(P.ANONIMIZADO, 0) = 0
                                                AND F.IDFILIAL = ?  " + FilterCidade + FilterRegiao,
                                                MobileContext.Instance.getIdUsuario(),
                                                SelectColumnLocal,
                                                _InnerCidade);
                // Select receives the ORDER BY P.NOME clause separately from the statement text.
                outObject = Select<Parceiro>(sql, args, " ORDER BY P.NOME ");
            }
            catch (Exception ex)
            {
                // Any exception is passed to DCUtils.EnviaInsights and swallowed, leaving
                // outObject null.
                DCUtils.EnviaInsights(ex);
            }

            // The result is null after a failure, or the rows from Select otherwise.
            return outObject;
        }

        /// <summary>
        /// The partners of the user's superiors; with somaColaborador the user's own partners are
        /// added to them.
        /// </summary>
        public Task<List<Parceiro>> FindParceirosDoUsuarioSuperiorAsync(bool somaColaborador, long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IdCidade = null, int limit = 0)
        {
            // somaColaborador is inverted into somentedoUsuarioSuperior. True drops the
            // restriction that IDPARCEIROSUPERIOR equals the session user, so every visible
            // partner returns; false keeps it. TRR stays on, and ConsultarLead, RevendaAtivo and
            // EGestaoOportunidade take their defaults.
            return findParceirosDoUsuarioEUsuarioSuperiorAsync(idParceiro, nome, mostrarSomenteAtivos, !somaColaborador, IdCidade, true, limit);
        }
    }
}
