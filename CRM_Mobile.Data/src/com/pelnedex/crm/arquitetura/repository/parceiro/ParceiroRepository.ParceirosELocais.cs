/*
 * Builds and runs SQL queries that list the partners and partner locations the logged-in user may
 * see, plus two lookups of active document categories. Every partner query reads the user from
 * MobileContext.Instance and limits locals with SP_LOCALPORUSUARIO after its @IDUSUARIO
 * placeholder is replaced by that user ID. When the user has TRR regions, each query also gets a
 * condition from FilialRegiaoRepository. Optional filters are built as SQL fragments and spliced
 * into fixed query text, and paging uses LIMIT offset,count. The finished text goes to the base
 * Select or SelectAsync, which maps columns to Parceiro or CategoriaDocumento by their aliases.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.arquitetura.repository.segmentacao2;
using com.pelnedex.crm.domain.categoriadocumento;
using com.pelnedex.crm.domain.parceiro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        /// <summary>
        /// Lists the current user's partners in the current branch, paged and sorted by name,
        /// optionally narrowed to one partner or one city. Returns null instead of throwing when
        /// anything fails.
        /// </summary>
        public List<Parceiro> findParceirosDoUsuario(long? idParceiro, int startRowIndex = 0, int maximumRows = 50, long? idCidade = null, bool ExibirLocal = false)
        {
            string sql = string.Empty;
            try
            {
                // The placeholder must be replaced before the text is embedded at {3}, because
                // nothing later in this method substitutes it in the assembled query.
                string SP = SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
                // Each fragment starts with " AND " so it can follow the fixed WHERE conditions
                // directly. An empty string leaves the filter unchanged.
                string condicoesAdicionais = "";
                if (idParceiro.HasValue)
                {
                    condicoesAdicionais += string.Format(" AND P.IDPARCEIRO = {0} ", idParceiro.Value);
                }
                if (idCidade.HasValue)
                {
                    condicoesAdicionais += string.Format(" AND L.IDCIDADE = {0} ", idCidade.Value);
                }
                // With LOCAL left NULL, DISTINCT folds the extra rows produced by the LOCAL L
                // join. A partner with three matching locals then comes back once. With
                // ExibirLocal, one row comes back per distinct local description.
                string local = " NULL AS LOCAL ";
                if (ExibirLocal)
                {
                    local = "  L.DESCRICAO AS LOCAL ";
                }

                string condTRR = string.Empty;
                // The TRR fragment is added only when the user has at least one TRR region. With
                // an empty region list, locals are filtered by branch and SP_LOCALPORUSUARIO
                // alone.
                if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                {
                    condTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
                }

                // A partner appears only if its business group has a company whose branch is the
                // current branch, and only if one of its locals is in the user's local list. SEG
                // picks, for each partner, the SEGMENTACAO2 row with the highest ID and keeps it
                // only when that row belongs to the current user. If the latest row belongs to
                // someone else, SEGMENTO is NULL. LIMIT takes offset then count, so startRowIndex
                // 50 with maximumRows 50 returns rows 51 to 100.
                sql = string.Format(@"SELECT DISTINCT P.IDPARCEIRO,
                                         P.CODIGO,
                                         P.NUMEROMATRICULA,
                                         COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                         P.NOME,
                                         {0},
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
                                                                                        AND IDUSUARIO = {1}) SEG ON SEG.IDPARCEIRO = P.IDPARCEIRO  
                                   WHERE P.ELIMINADO = 0
                                     AND COALESCE(P.ANONIMIZADO, 0) = 0
                                     AND F.IDFILIAL = {2} 
                                     AND L.IDLOCAL IN ({3}) 
                                     {4}
                                     {5}
                                   ORDER BY P.NOME 
                                   LIMIT {6},{7}", local, MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial(), SP, condicoesAdicionais, condTRR, startRowIndex, maximumRows);

                // Columns are matched to Parceiro members by their aliases, such as MATRICULANOME,
                // LOCAL_ENDERECO and SEGMENTO.
                return (base.Select<Parceiro>(sql, null, ""));
            }
            catch (Exception ex)
            {
                // loga exção
                DCUtils.EnviaInsights(ex);
            }

            // Reached only after an exception has been reported through DCUtils.EnviaInsights.
            // Callers must tell this null apart from an empty list, which means no matches.
            return null;
        }

        /// <summary>
        /// Same query as findParceirosDoUsuario, with extra filters on city name and partner name,
        /// a BLOQUEADO column and a segmentation year. Like the synchronous version, it returns
        /// null after reporting an exception.
        /// </summary>
        public async Task<List<Parceiro>> findParceirosDoUsuarioAsync(long? idParceiro, int startRowIndex = 0, int maximumRows = 50, long? idCidade = null, bool ExibirLocal = false, string Cidade = null, string Parceiro = null)
        {
            string sql = string.Empty;
            try
            {
                string SP = SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
                // The null-conditional yields null when no segmentation year is configured. In
                // that case the period condition below is skipped.
                string segmentacaoPeriodo = Segmentacao2Repository.Instance.GetAnoSegmentacao()?.valor;
                string condicoesAdicionais = "";
                string joinsAdicionais = "";
                if (idParceiro.HasValue)
                {
                    condicoesAdicionais += string.Format(" AND P.IDPARCEIRO = {0} ", idParceiro.Value);
                }
                if (idCidade.HasValue)
                {
                    condicoesAdicionais += string.Format(" AND L.IDCIDADE = {0} ", idCidade.Value);
                }
                string local = " NULL AS LOCAL ";
                if (ExibirLocal)
                {
                    local = "  L.DESCRICAO AS LOCAL ";
                }
                string condTRR = string.Empty;
                if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                {
                    condTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
                }
                // The CIDADE join is added only together with the name condition that uses its CD
                // alias. Without a city name, the query has no CD reference and needs no join.
                // Quotes are doubled so a name such as O'Neil stays inside the SQL literal.
                if(Cidade != null && Cidade != "")
                {
                    condicoesAdicionais += string.Format(" AND CD.DESCRICAO LIKE '%{0}%' ", Cidade.Replace("'", "''"));
                    joinsAdicionais = " LEFT JOIN CIDADE CD ON CD.IDCIDADE = L.IDCIDADE ";
                }

                // A substring match on the partner name, with quotes doubled the same way as for
                // the city.
                if (Parceiro != null && Parceiro != "")
                {
                    condicoesAdicionais += string.Format(" AND P.NOME LIKE '%{0}%' ", Parceiro.Replace("'", "''"));
                }

                // The period condition goes inside the MAX subquery, so the latest segmentation is
                // chosen among rows of that period only. Rows from other periods are ignored even
                // when they have a higher ID.
                string segmentacaoAno = string.Empty;
                if (!string.IsNullOrEmpty(segmentacaoPeriodo))
                {
                    segmentacaoAno = " AND SEG2.PERIODO LIKE '" + segmentacaoPeriodo.Replace("'", "''") + "'";
                }

                // Placeholder order matters. {1} is the optional CIDADE join and {2} is the period
                // condition inside the MAX subquery. Then come the user, the branch, the local
                // list, the extra conditions, TRR, offset and count. IDCONJUGE is filled with the
                // partner's own ID.
                sql = string.Format(@"SELECT DISTINCT P.IDPARCEIRO,
                                         P.CODIGO,
                                         P.NUMEROMATRICULA,
                                         COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                         P.NOME,
                                         {0},
                                         P.DESCRICAO,
                                         P.DATAULTIMAATUALIZACAO,
                                         P.TIPOPESSOA,
                                         P.OBSERVACAO,
                                         P.DATACADASTRO, 
                                         P.EMAIL AS EMAIL,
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
                                         COALESCE(P.BLOQUEADO, 0) AS BLOQUEADO,
                                         SEG.DESCRICAO AS SEGMENTO,
                                         P.IDPARCEIRO AS IDCONJUGE
                                    FROM PARCEIRO P 
                                   INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL                                               
                                   INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO 
                                   INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                    LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                    LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                                    --LEFT JOIN CONJUGE CJ ON CJ.IDPESSOAFISICA = P.IDPARCEIRO
                                    LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO 
                                    {1}
                                    LEFT JOIN (SELECT PPE.DESCRICAO, 
                                                      SEGMENTACAO2.IDPARCEIRO  
                                                 FROM SEGMENTACAO2
                                                 LEFT JOIN PERFILPOTENCIALECONOMICO PPE ON SEGMENTACAO2.IDPERFILPOTENCIALECONOMICO = PPE.IDPERFILPOTENCIALECONOMICO
                                                WHERE SEGMENTACAO2.IDSEGMENTACAO2 = (SELECT MAX(IDSEGMENTACAO2) AS IDSEGMENTACAO2 
                                                                                       FROM SEGMENTACAO2 SEG2 
                                                                                      WHERE SEG2.IDPARCEIRO = SEGMENTACAO2.IDPARCEIRO
                                                                                      {2})
                                                                                        AND IDUSUARIO = {3}) SEG ON SEG.IDPARCEIRO = P.IDPARCEIRO  
                                   WHERE P.ELIMINADO = 0
                                     AND COALESCE(P.ANONIMIZADO, 0) = 0
                                     AND F.IDFILIAL = {4} 
                                     AND L.IDLOCAL IN ({5}) 
                                     {6}
                                     {7}
                                   ORDER BY P.NOME 
                                   LIMIT {8},{9}", local, joinsAdicionais, segmentacaoAno, MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial(), SP, condicoesAdicionais, condTRR, startRowIndex, maximumRows);

                // The type is written with its full name because the string parameter named
                // Parceiro hides the Parceiro type inside this method.
                return await (base.SelectAsync<global::com.pelnedex.crm.domain.parceiro.Parceiro>(sql, null, ""));
            }
            catch (Exception ex)
            {
                // loga exção
                DCUtils.EnviaInsights(ex);
            }

            // Null here signals a caught and reported failure, not an empty result.
            return null;
        }

        /// <summary>
        /// Lists the user's active locals, grouped under each top-level partner, with optional
        /// filters on name, partner IDs, state, city and business area. With exibirLocal, it
        /// returns one row per local whose name includes the address. Unlike the
        /// findParceirosDoUsuario methods, it has no try/catch, so query errors reach the caller.
        /// </summary>
        public async Task<List<Parceiro>> GetParceirosELocaisDoUsuarioAsync(string nome, List<long> idsParceiros = null, long? idUnidadeFederativa = null, long? idCidade = null, bool exibirLocal = false, int startRowIndex = 0, int maximumRows = 50, long? idAreaDeNegocio = null)
        {
            // A branch partner, one with IDPARCEIROSUPERIOR, is shown under its superior's name. A
            // local of partner 7 whose superior is 3 is listed as partner 3.
            string selectPesquisa = @" (CASE
                                   WHEN PAR.IDPARCEIROSUPERIOR IS NULL THEN PAR.NOME
                                   ELSE PSUP.NOME
                                  END) ";
            // By default, the partner's registered default local is returned as IDLOCALPADRAO.
            string selectIdLocalPadrao = " PAR.IDLOCALPADRAO ";

            // Se deve exibir o CNPJ no local de faturamento/cobrança
            bool exibirCNPJNoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            // Pega o IDUsuario enviado para o repositorio, para substituir na query de SP_LOCALPORUSUARIO
            long IDUsuario = MobileContext.Instance.getIdUsuario();

            // Positional values for the query, passed as its parameter array in the order they are
            // added here and below.
            List<object> xParam = new List<object>();

            string where = "";
            // Without exibirLocal, grouping by the first column, the resolved partner ID, keeps
            // one row per top-level partner even when it has several locals or branches.
            string groupBy = " GROUP BY 1 ";
            // Se informou os parceiros
            if ((idsParceiros?.Count ?? 0) > 0)
            {
                where += " AND PAR.IDPARCEIRO IN (" + String.Join(",", idsParceiros) + ")";
            }

            // Exibe o estado na pesquisa
            if (idUnidadeFederativa.HasValue)
            {
                where += string.Format(" AND UF.IDUNIDADEFEDERATIVA = {0}", idUnidadeFederativa.Value);
            }

            // Exibe a cidade na pesquisa
            if (idCidade.HasValue)
            {
                where += string.Format(" AND L.IDCIDADE = {0} ", idCidade.Value);
            }

            // Para exibir o local faturamento/cobrança, altera a query
            if (exibirLocal)
            {
                // This value is added before the two added after the query is built, so it comes
                // first in the array.
                if (ConfigFaturamentoCobrancaNoLocal)
                {
                    xParam.Add("Cobrança"); // Altera o descritivo da segunda query caso essa configureção de empresa esteja marcada.

                }

                // With exibirLocal, the display name becomes partner name, " - ", then the local's
                // address, or its description when there is no address. For example, "ACME - Rua
                // X, 10". When city display is on, the ConcatenarFatCobrLocal fragment is appended
                // as well.
                selectPesquisa = @"((CASE
                                  WHEN PAR.IDPARCEIROSUPERIOR IS NULL THEN PAR.NOME
                                  ELSE PSUP.NOME
                                 END) || ' - ' || COALESCE(L.ENDERECO, COALESCE(L.DESCRICAO, '')) " + (_ExibirCidadeNoLocal ? ConcatenarFatCobrLocal("L") : string.Empty) + ")";
                // The row's own local is returned as the default local, so picking a row selects
                // that specific local.
                selectIdLocalPadrao = "L.IDLOCAL";
                // Desativa o group by para o local de faturamento/cobrança
                groupBy = "";
            }

            // Filtro do nome na pesquisa caso tenha sido informado
            if (!string.IsNullOrEmpty(nome))
            {
                where = where + " AND (UPPER(" + selectPesquisa + ") LIKE '%" + nome.ToUpper().Replace("'", "''") + "%')";
            }


            // Adiciona condicao da TRR apenas quando tem TRR
            string condTRR = string.Empty;
            // Same TRR rule as in the other queries: the condition is added only when the user has
            // TRR regions.
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                condTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
            }

            string join = string.Empty;
            if (idAreaDeNegocio.HasValue)
            {
                // The @IDUSUARIO in this join is left in place here and filled by the global
                // replacement after the full query is built. The area ID is substituted now.
                join = "INNER JOIN AREADENEGOCIOCARTEIRA ANC ON ANC.IDLOCAL = L.IDLOCAL AND ANC.IDUSUARIO = @IDUSUARIO AND  ANC.IDAREADENEGOCIO = @IDAREADENEGOCIO";
                join = join.Replace("@IDAREADENEGOCIO", idAreaDeNegocio.ToString());
            }

            // With CNPJ display on, a local shows "CNPJ - description", or just the description
            // when CNPJ is empty or null. TRIM removes the trailing space when the description is
            // missing.
            string complementoDescricaoLocal = exibirCNPJNoLocal ? "CASE WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END" : "L.DESCRICAO";

            if (_ExibirCidadeNoLocal)
            {
                // With city display on, the city name is placed in front. For example, "Curitiba -
                // 12.345.678/0001-00 - Matriz". When the local has no city, the value falls back
                // to the text without the city.
                complementoDescricaoLocal = $"CASE WHEN CIDADE.DESCRICAO IS NULL THEN {complementoDescricaoLocal} ELSE CIDADE.DESCRICAO || ' - ' || {complementoDescricaoLocal} END";
            }

            // Query que retorna a pesquisa dos locais de faturamento feita acima 
            string str = @"SELECT DISTINCT CASE
                                             WHEN PAR.IDPARCEIROSUPERIOR IS NULL THEN PAR.IDPARCEIRO
                                             ELSE PAR.IDPARCEIROSUPERIOR
                                            END AS IDPARCEIRO,
                                            " + selectPesquisa + @" AS NOME,
                                            (CASE
                                              WHEN PAR.IDPARCEIROSUPERIOR IS NULL THEN PAR.DESCRICAO
                                              ELSE PSUP.DESCRICAO
                                             END) AS DESCRICAO,
                                            " + selectIdLocalPadrao + @" AS IDLOCALPADRAO,
                                            PAR.IDPARCEIROSUPERIOR AS IDPARCEIROSUPERIOR,
                                            L.IDLOCAL AS IDLOCAL,
                                            " + complementoDescricaoLocal + @" " + ConcatenarFatCobrLocal("L") + @" AS DESCRICAOLOCALFATCOBRANCA,
                                            " + (_ExibirCidadeNoLocal ? "CASE WHEN CIDADE.DESCRICAO IS NULL THEN L.DESCRICAO ELSE CIDADE.DESCRICAO || ' - ' || L.DESCRICAO END" : "L.DESCRICAO") + @" AS LOCAL,
                                            L.ENDERECO AS LOCAL_ENDERECO,
                                            UF.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA,
                                            CIDADE.IDCIDADE AS IDCIDADE,
                                            '' " + ConcatenarFatCobrLocal("L") + @" AS LOCALFATCOBRANCA 
                             FROM LOCAL L  
                            " + join + @"
                            INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = L.IDPARCEIRO
                             LEFT JOIN PARCEIRO PSUP ON PSUP.IDPARCEIRO = PAR.IDPARCEIROSUPERIOR
                             LEFT JOIN CIDADE USING(IDCIDADE)
                             LEFT JOIN UNIDADEFEDERATIVA UF USING(IDUNIDADEFEDERATIVA)
                            WHERE COALESCE(PAR.ATIVO, 1) = 1
                              AND COALESCE(L.ATIVO, 1) = 1
                              AND L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + @") 
                              --AND PAR.IDPARCEIROSUPERIOR IS NULL
                              " + where + @" 
                              " + condTRR + @"
                              " + groupBy + @"
                           ORDER BY COALESCE(PSUP.NOME, PAR.NOME) LIMIT " + startRowIndex + "," + maximumRows;

            // One replacement fills both the user placeholder inside SP_LOCALPORUSUARIO and the
            // one in the optional business-area join. This is why it must run after the full
            // string is assembled.
            str = str.Replace("@IDUSUARIO", IDUsuario.ToString());

            // With the configuration on, xParam ends with three values when exibirLocal is set and
            // two when it is not. With the configuration off, an empty array is passed.
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                xParam.Add("Cobrança"); // Troca o valor inserindo no select da query acima

                xParam.Add("Cobrança");// Troca o valor inserindo on query que adiciona a configuração

            }

            // Runs the query without its own error handling, unlike the findParceirosDoUsuario
            // methods.
            return await (SelectAsync<Parceiro>(str, xParam.ToArray(), ""));
        }


        /// <summary>
        /// Returns only active document categories, ordered by their ID.
        /// </summary>
        public async Task<List<CategoriaDocumento>> GetCategoriaDocumentos()
        {
            return await (SelectAsync<CategoriaDocumento>(@"
                        SELECT C.IDCATEGORIADOCUMENTOS,
                                C.DESCRICAO,
                                C.ATIVO
                            FROM CATEGORIADOCUMENTOS C 
                            WHERE C.ATIVO = 1
                            ORDER BY C.IDCATEGORIADOCUMENTOS", null, ""));
        }

        /// <summary>
        /// Binds the nullable ID to the single ? placeholder. FirstOrDefault yields null when no
        /// category has that ID.
        /// </summary>
        public CategoriaDocumento GetCategoriaDocumentosPorID(long? IDCategoriaDocumentos)
        {
            return (this.Select<CategoriaDocumento>(@"
                        SELECT C.IDCATEGORIADOCUMENTOS,
                                C.DESCRICAO,
                                C.ATIVO
                            FROM CATEGORIADOCUMENTOS C 
                            WHERE IDCATEGORIADOCUMENTOS = ?", IDCategoriaDocumentos, "")).FirstOrDefault();
        }

        /// <summary>
        /// Same local listing as GetParceirosELocaisDoUsuarioAsync, restricted to partners with a
        /// SEGMENTACAO2 row for the given economic potential profile. A partner qualifies through
        /// any of its segmentation rows, not only the latest one. It has no business-area filter
        /// and always returns the partner's own default local as IDLOCALPADRAOPARCEIRO.
        /// </summary>
        public async Task<List<Parceiro>> GetParceirosELocaisDosUsuarioSegmentacaoAsync(long idPerfilPotencialEconomico, string nome, List<long> idsParceiros = null, long? idUnidadeFederativa = null, long? idCidade = null, bool exibirLocal = false, int startRowIndex = 0, int maximumRows = 50)
        {
            string selectPesquisa = @" (CASE
                                   WHEN PAR.IDPARCEIROSUPERIOR IS NULL THEN PAR.NOME
                                   ELSE PSUP.NOME
                                  END) ";
            // Se deve exibir o CNPJ no local de faturamento/cobrança
            bool exibirCNPJNoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            // Pega o IDUsuario enviado para o repositorio, para substituir na query de SP_LOCALPORUSUARIO
            long IDUsuario = MobileContext.Instance.getIdUsuario();

            List<object> xParam = new List<object>();

            string where = "";
            // Groups by the resolved partner ID unless exibirLocal clears it below, as in the
            // non-segmented query.
            string groupBy = " GROUP BY 1 ";
            // Filtro do nome na pesquisa caso tenha sido informado
            if (!string.IsNullOrEmpty(nome))
            {
                where = where + " AND (UPPER(" + selectPesquisa + ") LIKE '%" + nome.ToUpper().Replace("'", "''") + "%')";
            }

            // Se informou os parceiros
            if ((idsParceiros?.Count ?? 0) > 0)
            {
                where = where + " AND PAR.IDPARCEIRO IN (" + String.Join(",", idsParceiros) + ")";
            }

            // Exibe o estado na pesquisa
            if (idUnidadeFederativa.HasValue)
            {
                where += string.Format(" AND UF.IDUNIDADEFEDERATIVA = {0}", idUnidadeFederativa.Value);
            }

            // Exibe a cidade na pesquisa
            if (idCidade.HasValue)
            {
                where += string.Format(" AND L.IDCIDADE = {0} ", idCidade.Value);
            }

            // Para exibir o local faturamento/cobrança, altera a query
            if (exibirLocal)
            {
                // Altera o descritivo da segunda query caso essa configureção de empresa esteja marcada.
                if (ConfigFaturamentoCobrancaNoLocal)
                {
                    // This value is added first, before the two added after the query is built,
                    // the same as in GetParceirosELocaisDoUsuarioAsync.
                    xParam.Add("Cobrança");

                }

                // The name filter was already added above, using the plain partner name. So in
                // this method, a name search with exibirLocal matches the partner name only and
                // not the address, unlike GetParceirosELocaisDoUsuarioAsync.
                selectPesquisa = @"((CASE
                                   WHEN PAR.IDPARCEIROSUPERIOR IS NULL THEN PAR.NOME
                                   ELSE PSUP.NOME
                                END) || ' - ' || COALESCE(L.ENDERECO, COALESCE(L.DESCRICAO, '')) " + (_ExibirCidadeNoLocal ? ConcatenarFatCobrLocal("L") : string.Empty) + ")";

                // Desativa o group by para o local de faturamento/cobrança
                groupBy = "";
            }

            // Adiciona condicao da TRR apenas quando tem TRR
            string condTRR = string.Empty;
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                condTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
            }

            // Same CNPJ and city rules for the local description as in
            // GetParceirosELocaisDoUsuarioAsync.
            string complementoDescricaoLocal = exibirCNPJNoLocal ? "CASE WHEN COALESCE(L.CNPJ, '') = '' THEN L.DESCRICAO ELSE TRIM(L.CNPJ || ' - ' || COALESCE(L.DESCRICAO, '')) END" : "L.DESCRICAO";

            if (_ExibirCidadeNoLocal)
            {
                complementoDescricaoLocal = $"CASE WHEN CIDADE.DESCRICAO IS NULL THEN {complementoDescricaoLocal} ELSE CIDADE.DESCRICAO || ' - ' || {complementoDescricaoLocal} END";
            }

            // Query que retorna a pesquisa dos locais de faturamento feita acima 
            var str = @"SELECT DISTINCT CASE
                                             WHEN PAR.IDPARCEIROSUPERIOR IS NULL THEN PAR.IDPARCEIRO
                                             ELSE PAR.IDPARCEIROSUPERIOR
                                            END AS IDPARCEIRO,
                                           " + selectPesquisa + @" AS NOME,
                                           (CASE
                                              WHEN PAR.IDPARCEIROSUPERIOR IS NULL THEN PAR.DESCRICAO
                                              ELSE PSUP.DESCRICAO
                                            END) AS DESCRICAO,
                                           PAR.IDLOCALPADRAO AS IDLOCALPADRAOPARCEIRO,
                                           PAR.IDPARCEIROSUPERIOR AS IDPARCEIROSUPERIOR,	
                                           L.IDLOCAL AS IDLOCAL, 
                                           " + complementoDescricaoLocal + @" " + ConcatenarFatCobrLocal("L") + @" AS DESCRICAOLOCALFATCOBRANCA,
                                           " + (_ExibirCidadeNoLocal ? "CASE WHEN CIDADE.DESCRICAO IS NULL THEN L.DESCRICAO ELSE CIDADE.DESCRICAO || ' - ' || L.DESCRICAO END" : "L.DESCRICAO") + @" AS LOCAL,
                                           L.ENDERECO AS ENDERECO,
                                           UF.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA,
                                           CIDADE.IDCIDADE AS IDCIDADE,
                                           '' " + ConcatenarFatCobrLocal("L") + @" AS LOCALFATCOBRANCA 
                             FROM LOCAL L  
                            INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = L.IDPARCEIRO
                             LEFT JOIN PARCEIRO PSUP ON PSUP.IDPARCEIRO = PAR.IDPARCEIROSUPERIOR
                            INNER JOIN SEGMENTACAO2 S ON S.IDPARCEIRO = PAR.IDPARCEIRO
                            INNER JOIN PERFILPOTENCIALECONOMICO PE ON PE.IDPERFILPOTENCIALECONOMICO = S.IDPERFILPOTENCIALECONOMICO
                             LEFT JOIN CIDADE USING(IDCIDADE)
                             LEFT JOIN UNIDADEFEDERATIVA UF USING(IDUNIDADEFEDERATIVA)
                            WHERE COALESCE(PAR.ATIVO, 1) = 1
                              AND COALESCE(L.ATIVO, 1) = 1
                              AND PE.IDPERFILPOTENCIALECONOMICO = " + idPerfilPotencialEconomico + @"
                              AND L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + @") 
                              --AND PAR.IDPARCEIROSUPERIOR IS NULL 
                              " + where + @"
                              " + condTRR + @"
                              " + groupBy + @"
                           ORDER BY COALESCE(PSUP.NOME, PAR.NOME) LIMIT " + startRowIndex + "," + maximumRows;

            // Fills the user placeholder inside the embedded SP_LOCALPORUSUARIO text. The profile
            // ID is already concatenated into the query as a number.
            str = str.Replace("@IDUSUARIO", IDUsuario.ToString());

            // Leaves xParam with the same counts as the non-segmented query: three values, two
            // values, or none.
            if (ConfigFaturamentoCobrancaNoLocal)
            {
                xParam.Add("Cobrança"); // Troca o valor inserindo no select da query acima

                xParam.Add("Cobrança");// Troca o valor inserindo on query que adiciona a configuração

            }

            // Column aliases differ from the non-segmented query (ENDERECO instead of
            // LOCAL_ENDERECO, and IDLOCALPADRAOPARCEIRO instead of IDLOCALPADRAO), so different
            // Parceiro members are filled.
            return await (base.SelectAsync<Parceiro>(str, xParam.ToArray(), ""));
        }
    }
}
