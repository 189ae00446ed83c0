/*
 * Reads opportunity data from the app's local SQL database through the Select and SelectAsync
 * helpers inherited from Repository<Oportunidade>, and is reached through one lazily created
 * instance. Small lookups return active services that require an opportunity, open opportunities
 * for a place or a partner, a non-closing reason, an opportunity's situation and a service's note.
 * The two large readers, GetOportunidadesSync and GetOportunidades2, each choose one of two SQL
 * texts and append a visibility condition from ConfiguracaoRepository before running the query.
 * When products and services are requested, they fold the flat joined rows back into one
 * Oportunidade per id, with its service icons, its products and a joined product label. Errors
 * raised inside their try blocks are sent to DCUtils.EnviaInsights, and the method then returns
 * null.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.servicoatendimento;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository, IRepository<Oportunidade>
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static OportunidadeRepository instance = null;
        public static OportunidadeRepository Instance
        {
            get
            {
                // The repository is built on the first read, and every later read returns that
                // same object, so all callers share one repository.
                if (instance == null)
                {
                    instance = new OportunidadeRepository();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the services that have both ATIVO = 1 and REQUEROPORTUNIDADE = 1, with each
        /// matching row mapped to one ServicoAtendimento.
        /// </summary>
        public List<ServicoAtendimento> GetServicoOportunidade()
        {
            // DESCRICAO is read under the alias SERVICO_DESCRICAO, so the result mapping sees that
            // column name and not DESCRICAO.
            return Select<domain.servicoatendimento.ServicoAtendimento>(@"SELECT IDSERVICO, 
                                                       CODIGO, 
                                                       DESCRICAO AS SERVICO_DESCRICAO,
                                                       PESO, 
                                                       ATIVO, 
                                                       REQUERSAFRA, 
                                                       ICONE,
                                                       QUANTIDADEIMAGEMOBRIGATORIA
                                                  FROM SERVICO
                                                 WHERE ATIVO = 1 
                                                   AND REQUEROPORTUNIDADE = 1");
        }

        /// <summary>
        /// Lists the opportunities at one place whose SITUACAO is below 2, reading only the id,
        /// description and situation. A NULL SITUACAO makes the comparison unknown, so those rows
        /// are left out here, while the large readers below COALESCE it to 0.
        /// </summary>
        public List<Oportunidade> GetOportunidadesAgenda(long IDLocal)
        {
            return Select<domain.oportunidade.Oportunidade>(@"SELECT OP.IDOPORTUNIDADE,
                                                 OP.DESCRICAO,
                                                 OP.SITUACAO
                                            FROM OPORTUNIDADE OP
                                           WHERE OP.IDLOCAL = ? 
                                             AND OP.SITUACAO < 2", IDLocal);
        }

        /// <summary>
        /// Uses the same three columns and the same SITUACAO &lt; 2 rule as GetOportunidadesAgenda,
        /// but keys on the partner instead of the place.
        /// </summary>
        public List<Oportunidade> GetOportunidadesServico(long IDParceiro)
        {
            return Select<domain.oportunidade.Oportunidade>(@"SELECT OP.IDOPORTUNIDADE,
                                                 OP.DESCRICAO,
                                                 OP.SITUACAO
                                            FROM OPORTUNIDADE OP
                                           WHERE OP.IDPARCEIRO = ? 
                                             AND OP.SITUACAO < 2", IDParceiro);
        }

        /// <summary>
        /// Looks up one non-closing reason by its id, with its weight and three notification flags;
        /// FirstOrDefault yields null when no row has that id.
        /// </summary>
        public MotivoNaoFechamento GetMotivoNaoFechamento(long IDMotivo)
        {
            return Select<MotivoNaoFechamento>(@"SELECT IDOPORTUNIDADE_MOTIVO,
                                    DESCRICAO,
                                    PESO,
                                    COMUNICA_SUPERIOR,
                                    COMUNICA_CRIADOR,
                                    COMUNICA_TODOS_SUPERIORES
                               FROM OPORTUNIDADE_MOTIVO
                              WHERE IDOPORTUNIDADE_MOTIVO = ?", IDMotivo).FirstOrDefault();
        }

        /// <summary>
        /// Fetches only the SITUACAO column through the asynchronous select and maps it into an
        /// Oportunidade just to read that one member.
        /// </summary>
        public async Task<int?> GetSituacaoOportunidadeAsync(long IdOportunidade)
        {
            var oportunidade = (await SelectAsync<domain.oportunidade.Oportunidade>(
                "SELECT SITUACAO FROM OPORTUNIDADE WHERE IDOPORTUNIDADE = ?",
                IdOportunidade)).FirstOrDefault();
            // The null-conditional returns null when no opportunity has the id, so a missing row
            // does not raise an exception here.
            return oportunidade?.Situacao;
        }

        /// <summary>
        /// Loads opportunities filtered by opportunity id, situation and funnel, where passing -1
        /// skips that filter, and also applies the visibility rule for the current user. With
        /// trazerProdutosEServicos true, each returned Oportunidade also carries its pending
        /// service icons, its products and a Produto label. With it false, the rows of a lighter
        /// query are returned as mapped.
        /// </summary>
        public async Task<List<Oportunidade>> GetOportunidadesSync(long IDFunil, decimal Situacao, long? IDOportunidade, bool trazerProdutosEServicos = true, string idsProduto = null, string idsGrupoProduto = null)
        {
            // Each filter value appears twice because every WHERE pair (X = ? OR -1 = ?) has two
            // placeholders, and this order must follow the order of the ? marks. For example,
            // IDFunil = -1 turns the funnel pair into -1 = -1, which holds for every row, so no
            // funnel filter applies; IDFunil = 7 keeps only rows whose funnel id is 7.
            List<object> Parametros = new List<object> { IDOportunidade, IDOportunidade, Situacao, Situacao, IDFunil, IDFunil };

            // Stays null unless the try block reaches one of its assignments, and is returned
            // unchanged at the end.
            List<Oportunidade> result = null;
            try
            {
                // Asks for the opportunity visibility rule, passing the owner, partner and place
                // columns under the aliases A, C and F used in both queries below, so the returned
                // fragment can refer to them. The result is compared with DESATIVADO below, and
                // any other value is appended as a condition.
                string secVisualizacaoDados = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_OPORTUNIDADE",
                                                                                                    "A.IDUSUARIO",
                                                                                                    "C.IDPARCEIRO",
                                                                                                    "F.IDLOCAL");

                string selectSql;
                // Both SQL texts select the same opportunity columns and share the three filter
                // pairs; only the first adds service icon and product columns, and those joins
                // give several rows per opportunity.
                if (trazerProdutosEServicos)
                {
                    // SA yields one row per distinct service icon of agenda entries with REALIZADA
                    // = 0, keyed by opportunity id, and OP yields one row per product. Both are
                    // LEFT JOINs, so 2 icons and 3 products give 6 rows, and neither gives one row
                    // with null icon and product columns. When the CNPJ setting is on, LOCAL
                    // becomes the trimmed CNPJ || ' - ' || DESCRICAO, so CNPJ '123' with a null
                    // DESCRICAO gives '123 -'.
                    selectSql = @"SELECT A.IDOPORTUNIDADE,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.VALOR,
                                    A.DATAHORA,
                                    A.DATAFECHAMENTOESPERADA,
                                    A.SITUACAO,
                                    A.IDUSUARIO,
                                    A.PERC_PROBABILIDADE_FECHAMENTO,
                                    A.IDLOCAL,
                                    A.IDOPORTUNIDADE_MOTIVO,
                                    A.DESCRICAOMOTIVONAOFECHAMENTO,
                                    B.IDOPORTUNIDADE_FUNIL,
                                    A.IDREVENDA,
                                    A.TELEFONEVENDEDORREVENDA,
                                    A.VENDEDORREVENDA,
                                    B.NOME AS ETAPA,
                                    C.NOME AS PARCEIRO,
                                    D.NOME AS CONTATO,
                                    E.NOME AS USUARIO,
                                    " + (MobileContext.Instance.exibeCNPJnoLocal() ? "CASE WHEN F.CNPJ IS NULL THEN F.DESCRICAO ELSE TRIM(F.CNPJ || ' - ' || COALESCE(F.DESCRICAO, '')) END" : "F.DESCRICAO") + @" AS LOCAL,
                                    F.ENDERECO AS LOCAL_ENDERECO,
                                    G.DESCRICAO AS MOTIVO,
                                    H.DESCRICAO AS GRAUDEINFLUENCIA,
                                    SA.IDOPORTUNIDADE_SERVICOATENDIMENTO,
                                    SA.ICONE,
                                    OP.IDOPORTUNIDADE_PRODUTO,
                                    OP.IDOPORTUNIDADE_OPORTUNIDADE_PRODUTO,
                                    OP.IDPRODUTO,
                                    OP.QUANTIDADE,
                                    OP.VALOR AS VALOR_OPORTUNIDADE_PRODUTO,
                                    OP.PRODUTO,
                                    OP.CODIGO,
                                    OP.SIGLA,
                                    OP.IDTABELADEPRECO,
                                    A.DATAPREVISAODEFATURAMENTO,
                                    D.EMAIL AS EMAILCONTATO,
                                    D.TELEFONE AS TELEFONECONTATO,
                                    A.IDOPORTUNIDADE_TIPO_STATUS,
                                    A.DATAOPORTUNIDADE_TIPO_STATUS,
                                    CASE
                                      WHEN (SELECT COUNT(*) FROM OPORTUNIDADE_MAQUINA OM WHERE (OM.IDOPORTUNIDADE = A.IDOPORTUNIDADE)) > 0 THEN 1
                                      ELSE 0
                                    END AS POSSUIMAQUINAUSADA
                               FROM OPORTUNIDADE A
                              INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                               LEFT JOIN PARCEIRO C USING(IDPARCEIRO)
                               LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                               LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                               LEFT JOIN LOCAL F ON F.IDLOCAL = A.IDLOCAL
                               LEFT JOIN OPORTUNIDADE_MOTIVO G USING(IDOPORTUNIDADE_MOTIVO)
                               LEFT JOIN GRAUDEINFLUENCIA H ON H.IDGRAUDEINFLUENCIA = D.IDGRAUDEINFLUENCIA
                               LEFT JOIN (SELECT DISTINCT S.ICONE,
                                                          SAX.IDOPORTUNIDADE AS IDOPORTUNIDADE_SERVICOATENDIMENTO 
                                            FROM AGENDA A 
                                           INNER JOIN AGENDASERVICO AGS ON AGS.IDAGENDA = A.IDAGENDA
                                           INNER JOIN SERVICO S ON S.IDSERVICO = AGS.IDSERVICO
                                            LEFT JOIN SERVICOATENDIMENTO SAX ON SAX.IDOPORTUNIDADE = A.IDOPORTUNIDADE
                                           WHERE A.REALIZADA = 0) SA ON SA.IDOPORTUNIDADE_SERVICOATENDIMENTO = A.IDOPORTUNIDADE
                               LEFT JOIN (SELECT A.IDOPORTUNIDADE_PRODUTO,
                                                 A.IDOPORTUNIDADE AS IDOPORTUNIDADE_OPORTUNIDADE_PRODUTO,
                                                 A.IDPRODUTO,
                                                 A.QUANTIDADE,
                                                 A.VALOR,
                                                 B.DESCRICAO AS PRODUTO,
                                                 B.CODIGO,
                                                 C.SIGLA,
                                                 A.IDTABELADEPRECO
                                            FROM OPORTUNIDADE_PRODUTO A
                                           INNER JOIN PRODUTO B USING(IDPRODUTO)
                                            LEFT JOIN UNIDADEDEMEDIDA C USING(IDUNIDADEDEMEDIDA)) OP ON OP.IDOPORTUNIDADE_OPORTUNIDADE_PRODUTO = A.IDOPORTUNIDADE
                              WHERE (A.IDOPORTUNIDADE = ? OR -1 = ?)
                                AND (COALESCE(A.SITUACAO, 0) = ? OR -1 = ?)
                                AND (B.IDOPORTUNIDADE_FUNIL = ? OR -1 = ?) ";
                }
                else
                {
                    // DISTINCT folds back the extra rows produced by the OPORTUNIDADE_PRODUTO and
                    // PRODUTO joins, since none of their columns is selected. With no icon or
                    // product columns, rows from this query carry no services or products.
                    selectSql = @"SELECT DISTINCT A.IDOPORTUNIDADE,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.VALOR,
                                    A.DATAHORA,
                                    A.DATAFECHAMENTOESPERADA,
                                    A.SITUACAO,
                                    A.IDUSUARIO,
                                    A.PERC_PROBABILIDADE_FECHAMENTO,
                                    A.IDLOCAL,
                                    A.IDOPORTUNIDADE_MOTIVO,
                                    A.DESCRICAOMOTIVONAOFECHAMENTO,
                                    A.DATAPREVISAODEFATURAMENTO,
                                    B.IDOPORTUNIDADE_FUNIL,
                                    A.IDREVENDA,
                                    A.TELEFONEVENDEDORREVENDA,
                                    A.VENDEDORREVENDA,
                                    B.NOME AS ETAPA,
                                    C.NOME AS PARCEIRO,
                                    D.NOME AS CONTATO,
                                    E.NOME AS USUARIO,
                                    " + (MobileContext.Instance.exibeCNPJnoLocal() ? "CASE WHEN F.CNPJ IS NULL THEN F.DESCRICAO ELSE TRIM(F.CNPJ || ' - ' || COALESCE(F.DESCRICAO, '')) END" : "F.DESCRICAO") + @" AS LOCAL,
                                    F.ENDERECO AS LOCAL_ENDERECO,
                                    G.DESCRICAO AS MOTIVO,
                                    H.DESCRICAO AS GRAUDEINFLUENCIA,
                                    D.EMAIL AS EMAILCONTATO,
                                    D.TELEFONE AS TELEFONECONTATO,
                                    A.IDOPORTUNIDADE_TIPO_STATUS,
                                    A.DATAOPORTUNIDADE_TIPO_STATUS,
                                    CASE
                                      WHEN (SELECT COUNT(*) FROM OPORTUNIDADE_MAQUINA OM WHERE (OM.IDOPORTUNIDADE = A.IDOPORTUNIDADE)) > 0 THEN 1
                                      ELSE 0
                                    END AS POSSUIMAQUINAUSADA
                               FROM OPORTUNIDADE A
                              INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                               LEFT JOIN PARCEIRO C USING(IDPARCEIRO)
                               LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                               LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                               LEFT JOIN LOCAL F ON F.IDLOCAL = A.IDLOCAL
                               LEFT JOIN OPORTUNIDADE_MOTIVO G USING(IDOPORTUNIDADE_MOTIVO)
                               LEFT JOIN GRAUDEINFLUENCIA H ON H.IDGRAUDEINFLUENCIA = D.IDGRAUDEINFLUENCIA
                               LEFT JOIN OPORTUNIDADE_PRODUTO OP USING(IDOPORTUNIDADE)
                               LEFT JOIN PRODUTO P ON (P.IDPRODUTO = OP.IDPRODUTO)  
                              WHERE (A.IDOPORTUNIDADE = ? OR -1 = ?)
                                AND (COALESCE(A.SITUACAO, 0) = ? OR -1 = ?)
                                AND (B.IDOPORTUNIDADE_FUNIL = ? OR -1 = ?)";
                }

                // When the rule is switched off, the query is limited to the current user's own
                // opportunities. This seventh ? follows the six filter placeholders, so its value
                // is appended last to Parametros.
                if (secVisualizacaoDados == "DESATIVADO")
                {
                    selectSql += @" AND A.IDUSUARIO = ? ";
                    Parametros.Add(MobileContext.Instance.getIdUsuario());
                }
                else
                {
                    // Any other value is inserted as SQL text, so it must be a complete condition
                    // written against the A, C and F aliases passed above.
                    selectSql += @" AND " + secVisualizacaoDados;
                }

                // Runs the assembled query; each joined row becomes one Oportunidade, so in the
                // detailed form the same id can appear several times in list.
                List<Oportunidade> list = Select<Oportunidade>(selectSql, Parametros.ToArray());

                if (trazerProdutosEServicos)
                {
                    // Keeps the first row of each opportunity id as the object returned to the
                    // caller; the other rows with that id are read below only to collect services
                    // and products.
                    result = list.GroupBy(s => s.IDOportunidade).Select(s => s.FirstOrDefault()).ToList();

                    foreach (Oportunidade oportunidade in result)
                    {
                        // The kept row's icon selects one slice of the icon-by-product rows, so
                        // filtering products by it yields each product row once instead of once
                        // per icon.
                        var iconeServico = oportunidade.iconeServicoAtendimento;
                        // Takes the rows whose service-side opportunity id equals this opportunity
                        // and keeps one per icon, since each icon repeats once per product row.
                        // When the SA join found nothing, that id column is null, no row matches
                        // and the list is empty.
                        oportunidade.ServicosAtendimento = list.Where(s => s.idOportunidadeServicoatendimento == oportunidade.IDOportunidade)
                            .GroupBy(s => s.iconeServicoAtendimento).Select(g => g.First())
                            .Select(s => new ServicoAtendimento()
                            {
                                IDOportunidade_Servico = s.idOportunidadeServicoatendimento,
                                icone = s.iconeServicoAtendimento
                            }).ToList()
                        ?? new List<ServicoAtendimento>();

                        // Equals(object, object) treats two null icons as equal, so an opportunity
                        // with no pending service keeps all its product rows, which all carry a
                        // null icon. Example: with icons X and Y, products P1 to P3 and a kept row
                        // showing X, only the three X rows pass, giving three products. Missing
                        // quantity, value and price-table ids become 0 through GetValueOrDefault.
                        oportunidade.Produtos = list.Where(s => s.idOportunidadeOportunidadeProduto == oportunidade.IDOportunidade && Equals(s.iconeServicoAtendimento, iconeServico))
                            .Select(s => new Oportunidade_Produto()
                            {
                                IDProduto = s.idProdutoOportunidadeProduto.Value,
                                IDOportunidade = s.idOportunidadeOportunidadeProduto.GetValueOrDefault(),
                                Codigo = s.codigoOportunidadeProduto,
                                IDTabelaDePreco = s.idTabelaPrecoOportunidadeProduto.GetValueOrDefault(),
                                NomeProduto = s.Produto,
                                Quantidade = s.quantidadeOportunidadeProduto.GetValueOrDefault(),
                                Sigla = s.siglaOportunidadeProduto,
                                Valor = s.valorOportunidadeProduto.GetValueOrDefault()
                            }).ToList()
                        ?? new List<Oportunidade_Produto>();

                        // Produto becomes one display label: the name of the single product, or
                        // all product names in list order.
                        if (oportunidade.Produtos != null && oportunidade.Produtos.Count > 0)
                        {
                            if (oportunidade.Produtos.Count == 1)
                            {
                                oportunidade.Produto = oportunidade.Produtos[0].NomeProduto;
                            }
                            else
                            {
                                string listaProdutos = string.Empty;
                                foreach (Oportunidade_Produto item in oportunidade.Produtos)
                                {
                                    // IndexOf finds each item's position, and only the item at
                                    // Count - 1 is added without the separator; names A, B and C
                                    // give 'A | B | C'.
                                    listaProdutos += oportunidade.Produtos.IndexOf(item) == oportunidade.Produtos.Count - 1 ? item.NomeProduto : item.NomeProduto + " | ";
                                }
                                oportunidade.Produto = listaProdutos;
                            }
                        }
                    }
                }
                else
                    result = list;
            }
            catch (Exception ex)
            {
                // Any failure while building or running the query, or while folding rows, is
                // reported here, and the caller receives null instead of an exception, so callers
                // must handle a null list.
                DCUtils.EnviaInsights(ex);
                return null;
            }

            return result;
        }

        /// <summary>
        /// Reads the OBSERVACAO text of one service record by its id. When no row matches,
        /// FirstOrDefault gives null and reading observacao throws, and the catch turns that into
        /// an empty string, as it does for any query error.
        /// </summary>
        internal string GetServicoObservacao(long? idObjeto)
        {
            try
            {
                return Select<ServicoAtendimento>("SELECT OBSERVACAO FROM SERVICOATENDIMENTO WHERE IDSERVICOATENDIMENTO = ?", idObjeto).FirstOrDefault().observacao;
            }
            catch
            {
                // An empty string therefore comes back for a missing record, a failed query and a
                // stored empty note alike.
                return "";
            }
        }

        /// <summary>
        /// Synchronous reader with the same filters, the same -1 skip rule, the same two SQL texts
        /// and the same folding of rows as GetOportunidadesSync, but without the two id-list string
        /// parameters.
        /// </summary>
        public List<Oportunidade> GetOportunidades2(long IDFunil, decimal Situacao, long? IDOportunidade, bool trazerProdutosEServicos = true)
        {
            // The CNPJ display setting is read once here, before the try block, and reused by both
            // SQL texts; an exception from it reaches the caller instead of being reported.
            bool exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();
            List<object> Parametros = new List<object> { IDOportunidade, IDOportunidade, Situacao, Situacao, IDFunil, IDFunil };
            List<Oportunidade> result = null;
            // Unlike in GetOportunidadesSync, the visibility rule is fetched before the try block,
            // so a failure here propagates to the caller instead of producing a null result.
            string secVisualizacaoDados = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_OPORTUNIDADE",
                                                                                                "A.IDUSUARIO",
                                                                                                "C.IDPARCEIRO",
                                                                                                "F.IDLOCAL");
            try
            {
                string selectSql;
                if (trazerProdutosEServicos)
                {
                    // This text matches the detailed query of GetOportunidadesSync; the two LEFT
                    // JOINed derived tables again give one row per icon and product combination,
                    // and the three WHERE pairs consume the first six parameters in order.
                    selectSql = @"SELECT A.IDOPORTUNIDADE,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.VALOR,
                                    A.DATAHORA,
                                    A.DATAFECHAMENTOESPERADA,
                                    A.SITUACAO,
                                    A.IDUSUARIO,
                                    A.PERC_PROBABILIDADE_FECHAMENTO,
                                    A.IDLOCAL,
                                    A.IDOPORTUNIDADE_MOTIVO,
                                    A.DESCRICAOMOTIVONAOFECHAMENTO,
                                    B.IDOPORTUNIDADE_FUNIL,
                                    A.IDREVENDA,
                                    A.TELEFONEVENDEDORREVENDA,
                                    A.VENDEDORREVENDA,
                                    B.NOME AS ETAPA,
                                    C.NOME AS PARCEIRO,
                                    D.NOME AS CONTATO,
                                    E.NOME AS USUARIO,
                                    " + (exibeCNPJnoLocal ? "CASE WHEN F.CNPJ IS NULL THEN F.DESCRICAO ELSE TRIM(F.CNPJ || ' - ' || COALESCE(F.DESCRICAO, '')) END" : "F.DESCRICAO") + @" AS LOCAL,
                                    F.ENDERECO AS LOCAL_ENDERECO,
                                    G.DESCRICAO AS MOTIVO,
                                    H.DESCRICAO AS GRAUDEINFLUENCIA,
                                    SA.IDOPORTUNIDADE_SERVICOATENDIMENTO,
                                    SA.ICONE,
                                    OP.IDOPORTUNIDADE_PRODUTO,
                                    OP.IDOPORTUNIDADE_OPORTUNIDADE_PRODUTO,
                                    OP.IDPRODUTO,
                                    OP.QUANTIDADE,
                                    OP.VALOR AS VALOR_OPORTUNIDADE_PRODUTO,
                                    OP.PRODUTO,
                                    OP.CODIGO,
                                    OP.SIGLA,
                                    OP.IDTABELADEPRECO,
                                    A.DATAPREVISAODEFATURAMENTO,
                                    D.EMAIL AS EMAILCONTATO,
                                    D.TELEFONE AS TELEFONECONTATO,
                                    A.IDOPORTUNIDADE_TIPO_STATUS,
                                    A.DATAOPORTUNIDADE_TIPO_STATUS,
                                    CASE
                                      WHEN (SELECT COUNT(*) FROM OPORTUNIDADE_MAQUINA OM WHERE (OM.IDOPORTUNIDADE = A.IDOPORTUNIDADE)) > 0 THEN 1
                                      ELSE 0
                                    END AS POSSUIMAQUINAUSADA
                               FROM OPORTUNIDADE A
                              INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                               LEFT JOIN PARCEIRO C USING(IDPARCEIRO)
                               LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                               LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                               LEFT JOIN LOCAL F ON F.IDLOCAL = A.IDLOCAL
                               LEFT JOIN OPORTUNIDADE_MOTIVO G USING(IDOPORTUNIDADE_MOTIVO)
                               LEFT JOIN GRAUDEINFLUENCIA H ON H.IDGRAUDEINFLUENCIA = D.IDGRAUDEINFLUENCIA
                               LEFT JOIN (SELECT DISTINCT S.ICONE,
                                                          SAX.IDOPORTUNIDADE AS IDOPORTUNIDADE_SERVICOATENDIMENTO 
                                            FROM AGENDA A 
                                           INNER JOIN AGENDASERVICO AGS ON AGS.IDAGENDA = A.IDAGENDA
                                           INNER JOIN SERVICO S ON S.IDSERVICO = AGS.IDSERVICO
                                            LEFT JOIN SERVICOATENDIMENTO SAX ON SAX.IDOPORTUNIDADE = A.IDOPORTUNIDADE
                                           WHERE A.REALIZADA = 0) SA ON SA.IDOPORTUNIDADE_SERVICOATENDIMENTO = A.IDOPORTUNIDADE
                               LEFT JOIN (SELECT A.IDOPORTUNIDADE_PRODUTO,
                                                 A.IDOPORTUNIDADE AS IDOPORTUNIDADE_OPORTUNIDADE_PRODUTO,
                                                 A.IDPRODUTO,
                                                 A.QUANTIDADE,
                                                 A.VALOR,
                                                 B.DESCRICAO AS PRODUTO,
                                                 B.CODIGO,
                                                 C.SIGLA,
                                                 A.IDTABELADEPRECO
                                            FROM OPORTUNIDADE_PRODUTO A
                                           INNER JOIN PRODUTO B USING(IDPRODUTO)
                                            LEFT JOIN UNIDADEDEMEDIDA C USING(IDUNIDADEDEMEDIDA)) OP ON OP.IDOPORTUNIDADE_OPORTUNIDADE_PRODUTO = A.IDOPORTUNIDADE
                              WHERE (A.IDOPORTUNIDADE = ? OR -1 = ?)
                                AND (COALESCE(A.SITUACAO, 0) = ? OR -1 = ?)
                                AND (B.IDOPORTUNIDADE_FUNIL = ? OR -1 = ?) ";
                }
                else
                {
                    // This is the lighter DISTINCT query, with no service or product columns, so
                    // the objects mapped from it are returned without services, products or a
                    // Produto label.
                    selectSql = @"SELECT DISTINCT A.IDOPORTUNIDADE,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.VALOR,
                                    A.DATAHORA,
                                    A.DATAFECHAMENTOESPERADA,
                                    A.SITUACAO,
                                    A.IDUSUARIO,
                                    A.PERC_PROBABILIDADE_FECHAMENTO,
                                    A.IDLOCAL,
                                    A.IDOPORTUNIDADE_MOTIVO,
                                    A.DESCRICAOMOTIVONAOFECHAMENTO,
                                    A.DATAPREVISAODEFATURAMENTO,
                                    B.IDOPORTUNIDADE_FUNIL,
                                    A.IDREVENDA,
                                    A.TELEFONEVENDEDORREVENDA,
                                    A.VENDEDORREVENDA,
                                    B.NOME AS ETAPA,
                                    C.NOME AS PARCEIRO,
                                    D.NOME AS CONTATO,
                                    E.NOME AS USUARIO,
                                    " + (exibeCNPJnoLocal ? "CASE WHEN F.CNPJ IS NULL THEN F.DESCRICAO ELSE TRIM(F.CNPJ || ' - ' || COALESCE(F.DESCRICAO, '')) END" : "F.DESCRICAO") + @" AS LOCAL,
                                    F.ENDERECO AS LOCAL_ENDERECO,
                                    G.DESCRICAO AS MOTIVO,
                                    H.DESCRICAO AS GRAUDEINFLUENCIA,
                                    D.EMAIL AS EMAILCONTATO,
                                    D.TELEFONE AS TELEFONECONTATO,
                                    A.IDOPORTUNIDADE_TIPO_STATUS,
                                    A.DATAOPORTUNIDADE_TIPO_STATUS,
                                    CASE
                                      WHEN (SELECT COUNT(*) FROM OPORTUNIDADE_MAQUINA OM WHERE (OM.IDOPORTUNIDADE = A.IDOPORTUNIDADE)) > 0 THEN 1
                                      ELSE 0
                                    END AS POSSUIMAQUINAUSADA
                               FROM OPORTUNIDADE A
                              INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                               LEFT JOIN PARCEIRO C USING(IDPARCEIRO)
                               LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                               LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                               LEFT JOIN LOCAL F ON F.IDLOCAL = A.IDLOCAL
                               LEFT JOIN OPORTUNIDADE_MOTIVO G USING(IDOPORTUNIDADE_MOTIVO)
                               LEFT JOIN GRAUDEINFLUENCIA H ON H.IDGRAUDEINFLUENCIA = D.IDGRAUDEINFLUENCIA
                               LEFT JOIN OPORTUNIDADE_PRODUTO OP USING(IDOPORTUNIDADE)
                               LEFT JOIN PRODUTO P ON (P.IDPRODUTO = OP.IDPRODUTO)  
                              WHERE (A.IDOPORTUNIDADE = ? OR -1 = ?)
                                AND (COALESCE(A.SITUACAO, 0) = ? OR -1 = ?)
                                AND (B.IDOPORTUNIDADE_FUNIL = ? OR -1 = ?)";
                }

                // As above, the current user id is appended as the seventh parameter to match the
                // trailing ?.
                if (secVisualizacaoDados == "DESATIVADO")
                {
                    selectSql += @" AND A.IDUSUARIO = ? ";
                    Parametros.Add(MobileContext.Instance.getIdUsuario());
                }
                else
                {
                    selectSql += @" AND " + secVisualizacaoDados;
                }

                // In the detailed form, the same opportunity id can appear in several rows of
                // list, once per icon and product combination.
                List<Oportunidade> list = Select<Oportunidade>(selectSql, Parametros.ToArray());

                if (trazerProdutosEServicos)
                {
                    // The first row per id is the object returned; the remaining rows are used
                    // only as the source for its services and products.
                    result = list.GroupBy(s => s.IDOportunidade).Select(s => s.FirstOrDefault()).ToList();

                    foreach (Oportunidade oportunidade in result)
                    {
                        // The kept row's icon picks the slice of rows used for products, so each
                        // product row is counted once.
                        var iconeServico = oportunidade.iconeServicoAtendimento;
                        // One service entry per distinct icon among the rows tied to this
                        // opportunity; the list is empty when the SA join matched nothing.
                        oportunidade.ServicosAtendimento = list.Where(s => s.idOportunidadeServicoatendimento == oportunidade.IDOportunidade)
                            .GroupBy(s => s.iconeServicoAtendimento).Select(g => g.First())
                            .Select(s => new ServicoAtendimento()
                            {
                                IDOportunidade_Servico = s.idOportunidadeServicoatendimento,
                                icone = s.iconeServicoAtendimento
                            }).ToList()
                        ?? new List<ServicoAtendimento>();

                        // Products come from rows with a matching product-side opportunity id and
                        // the same icon as the kept row, with null icons counting as equal through
                        // Equals.
                        oportunidade.Produtos = list.Where(s => s.idOportunidadeOportunidadeProduto == oportunidade.IDOportunidade && Equals(s.iconeServicoAtendimento, iconeServico))
                            .Select(s => new Oportunidade_Produto()
                            {
                                IDProduto = s.idProdutoOportunidadeProduto.Value,
                                IDOportunidade = s.idOportunidadeOportunidadeProduto.GetValueOrDefault(),
                                Codigo = s.codigoOportunidadeProduto,
                                IDTabelaDePreco = s.idTabelaPrecoOportunidadeProduto.GetValueOrDefault(),
                                NomeProduto = s.Produto,
                                Quantidade = s.quantidadeOportunidadeProduto.GetValueOrDefault(),
                                Sigla = s.siglaOportunidadeProduto,
                                Valor = s.valorOportunidadeProduto.GetValueOrDefault()
                            }).ToList()
                        ?? new List<Oportunidade_Produto>();

                        if (oportunidade.Produtos != null && oportunidade.Produtos.Count > 0)
                        {
                            if (oportunidade.Produtos.Count == 1)
                            {
                                oportunidade.Produto = oportunidade.Produtos[0].NomeProduto;
                            }
                            else
                            {
                                // Names are joined with ' | ' between them, and nothing is added
                                // after the last one; a single product skips this and uses its
                                // name unchanged.
                                string listaProdutos = string.Empty;
                                foreach (Oportunidade_Produto item in oportunidade.Produtos)
                                {
                                    listaProdutos += oportunidade.Produtos.IndexOf(item) == oportunidade.Produtos.Count - 1 ? item.NomeProduto : item.NomeProduto + " | ";
                                }
                                oportunidade.Produto = listaProdutos;
                            }
                        }
                    }
                }
                else
                    result = list;
            }
            catch (Exception ex)
            {
                // Errors raised inside the try are reported through DCUtils.EnviaInsights and
                // turned into a null result.
                DCUtils.EnviaInsights(ex);
                return null;
            }

            return result;
        }
    }
}
