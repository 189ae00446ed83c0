/*
 * Loads the current user's sales opportunities from the local database. It can also attach their
 * products and service icons, and it can narrow the list by product or product group.
 * GetOportunidades builds one of two SQL queries and splices in a local-visibility fragment taken
 * from an enum description, plus settings from ConfiguracaoRepository and MobileContext. It then
 * binds six positional filter values. When products and services are requested, the joined rows
 * are folded back into one opportunity each, and the product and group filters then run in memory
 * over that list.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.tipoorigemclienteoportunidade;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.servicoatendimento;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static com.pelnedex.crm.utils.enuns.Attributes;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.repository.classeproduto;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository
    {
        /// <summary>
        /// Returns the matching opportunities, or null if building, running or folding the query
        /// throws. The product and group filters run after that try block, so exceptions they raise
        /// reach the caller. When idsProduto is non-empty it takes precedence, and idsGrupoProduto
        /// is ignored.
        /// </summary>
        public async Task<List<Oportunidade>> GetOportunidades(long? IDOportunidade, decimal Situacao, long IDFunil, bool trazerProdutosEServicos, string idsProduto, string idsGrupoProduto)
        {
            // Chooses the LOCAL column expression used by both queries. When it is set, a local
            // with CNPJ X and description Y reads "X - Y". With a null description it reads "X -",
            // because TRIM drops the trailing space. With a null CNPJ it is just the description.
            var exibeCNPJnoLocal = MobileContext.Instance.exibeCNPJnoLocal();

            // Each filter appears twice to match the "(column = ? OR -1 = ?)" pattern, so passing
            // -1 for a value turns that filter off. These are positional and bind in this order to
            // the six ? markers in the WHERE clause of either query.
            List<object> parametros = new List<object>() {
                IDOportunidade,
                IDOportunidade,
                Situacao,
                Situacao,
                IDFunil,
                IDFunil
            };

            // Stays null only if the try block below fails before assigning it, in which case the
            // method has already returned null.
            List<Oportunidade> result = null;

            string filtroTRR = string.Empty;
            // The region condition is added only when the context has TRR region ids. It is
            // appended to the full query only, because the lighter query below replaces query and
            // does not include filtroTRR.
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                filtroTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("F");
            }

            // "1" shows opportunities of inactive partners and locals, and "0" hides them. Any
            // other value hides inactive locals but, because the partner check tests for "0"
            // exactly, still shows inactive partners.
            var exibir = "0";

            try
            {
                // If the setting is missing, GetConfiguracao can return null, and reading .valor
                // then throws. The catch turns that, like any other failure, into "0".
                exibir = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_OPORTUNIDADES_DE_PARCEIROS_E_LOCAIS_INATIVOS, null).valor;
            }
            catch
            {
                exibir = "0";
            }

            // The local-visibility SQL is kept as the Descricao attribute of the enum value. Its
            // @IDUSUARIO placeholder is filled with the current user id as literal text.
            var procedure = (DCEnums.ProceduresOportunidade.getOportunidades.GetFirst("Descricao").GetValue<string>()).Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
            // This must run before the @LOCALATIVO replacement. @LOCALATIVO is a prefix of
            // @LOCALATIVOLE, so replacing the shorter token first would leave a stray "LE" behind
            // the inserted condition.
            procedure = procedure.Replace("@LOCALATIVOLE", exibir.Equals("1") ? "" : "AND COALESCE(LE.ATIVO, 1) = 1");
            procedure = procedure.Replace("@LOCALATIVO", exibir.Equals("1") ? "" : "AND COALESCE(L.ATIVO, 1) = 1");

            // Full query: the two LEFT JOIN subqueries yield one row per opportunity × pending
            // service icon × product line. The folding after SelectAsync relies on that shape. The
            // procedure fragment sits inside the IN list, so it must not add ? markers, or the six
            // positional values would bind to the wrong places.
            var query = @"SELECT A.IDOPORTUNIDADE,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.VALOR,
                                    A.TIPODEMAQUINA,
                                    A.DATAHORA,
                                    A.DATAFECHAMENTOESPERADA,
                                    A.SITUACAO,
                                    A.IDUSUARIO,
                                    A.PERC_PROBABILIDADE_FECHAMENTO,
                                    A.IDLOCAL,
                                    A.IDOPORTUNIDADE_MOTIVO,
                                    A.DESCRICAOMOTIVONAOFECHAMENTO,
                                    B.IDOPORTUNIDADE_FUNIL,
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
                                    END AS POSSUIMAQUINAUSADA,
                                    TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    A.MOEDA,
                                    COALESCE(A.CAMBIO, 1) AS CAMBIO,
                                    A.CODIGO AS CODIGO,
                                    A.IDOPORTUNIDADETERMOMETRO,
                                    A.VENDADIRETAFABRICA,
                                    A.IDREVENDA AS IDREVENDA,
                                    A.TELEFONEVENDEDORREVENDA AS TELEFONEVENDEDORREVENDA,
                                    A.VENDEDORREVENDA AS VENDEDORREVENDA,
                                    A.IDMOTIVOCOMPRAOBJECAO
                               FROM OPORTUNIDADE A
                              INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                              INNER JOIN PARCEIRO C USING(IDPARCEIRO)
                               LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON (A.IDTIPOORIGEMCLIENTEOPORTUNIDADE = TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE)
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
                                AND (B.IDOPORTUNIDADE_FUNIL = ? OR -1 = ?)   
                                AND (A.IDLOCAL IN (" + procedure + @") OR A.IDLOCAL IS NULL)
                                " + filtroTRR;

            try
            {
                // This lighter query drops the service and product columns and reads PARCEIRO
                // through a LEFT JOIN, not an INNER JOIN. It still joins OPORTUNIDADE_PRODUTO, so
                // DISTINCT keeps an opportunity with several products to one row.
                if (!trazerProdutosEServicos)
                {
                    // This query selects none of the SA or OP columns, so the per-opportunity
                    // product and service lists are not built from it. The TRR region filter is
                    // not part of it either.
                    query = @"SELECT DISTINCT A.IDOPORTUNIDADE,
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
                                    END AS POSSUIMAQUINAUSADA,
                                    TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    A.MOEDA,
                                    COALESCE(A.CAMBIO, 1) AS CAMBIO,
                                    A.CODIGO AS CODIGO,
                                    A.IDOPORTUNIDADETERMOMETRO,
                                    A.VENDADIRETAFABRICA,
                                    A.IDREVENDA AS IDREVENDA,
                                    A.TELEFONEVENDEDORREVENDA AS TELEFONEVENDEDORREVENDA,
                                    A.VENDEDORREVENDA AS VENDEDORREVENDA,
                                    A.IDMOTIVOCOMPRAOBJECAO
                               FROM OPORTUNIDADE A
                              INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                               LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON (A.IDTIPOORIGEMCLIENTEOPORTUNIDADE = TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE)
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
                                AND (B.IDOPORTUNIDADE_FUNIL = ? OR -1 = ?)
                                AND (A.IDLOCAL IN (" + procedure + @") OR A.IDLOCAL IS NULL) ";
                }

                // The user id is inlined as text, not bound as a parameter. It is added after the
                // region filter in the full query.
                query += string.Format(" AND A.IDUSUARIO = {0} ", MobileContext.Instance.getIdUsuario());

                // For the lighter query, PARCEIRO is joined with LEFT JOIN. This check therefore
                // also drops opportunities with no matching partner row, because C.ATIVO is NULL
                // for them.
                if (exibir.Equals("0"))
                    query += " AND C.ATIVO = 1 ";

                // The result is one Oportunidade per SQL row. In the full query, an opportunity
                // with 2 products and 3 service icons comes back as 6 rows.
                var registros = await SelectAsync<Oportunidade>(query, parametros.ToArray());

                if (trazerProdutosEServicos)
                {
                    // Keeps the first row of each opportunity as its object. Per-row fields such
                    // as idProdutoOportunidadeProduto on that object are from that first row only.
                    result = registros.GroupBy(s => s.IDOportunidade)
                                       .Select(s => s.FirstOrDefault())
                                       .ToList();

                    // The service and product lists are rebuilt from all rows in registros, not
                    // only from the kept row.
                    foreach (var item in result)
                    {
                        // Collects one entry per service icon of this opportunity; the cross
                        // product with products repeats each icon once per product row, so they
                        // are grouped. ToList never returns null, so the fallback after it never
                        // applies.
                        item.ServicosAtendimento = registros.Where(s => s.idOportunidadeServicoatendimento == item.IDOportunidade)
                                                    .GroupBy(s => s.iconeServicoAtendimento).Select(g => g.First())
                                                    .Select(s => new ServicoAtendimento
                                                    {
                                                        IDOportunidade_Servico = s.idOportunidadeServicoatendimento,
                                                        icone = s.iconeServicoAtendimento
                                                    }).ToList() ?? new List<ServicoAtendimento>();

                        // .Value assumes every row whose product-opportunity id matches also has a
                        // product id. The INNER JOIN to PRODUTO in the subquery supplies one for
                        // every joined product row. As with services, each product repeats once
                        // per matching service row, so the rows are grouped by product line.
                        item.Produtos = registros.Where(s => s.idOportunidadeOportunidadeProduto == item.IDOportunidade)
                                                    .GroupBy(s => s.idOportunidadeProduto).Select(g => g.First())
                                                    .Select(s => new Oportunidade_Produto
                                                    {
                                                        IDProduto = s.idProdutoOportunidadeProduto.Value,
                                                        IDOportunidade = s.idOportunidadeOportunidadeProduto.GetValueOrDefault(),
                                                        IDOportunidade_Produto = s.idOportunidadeProduto.GetValueOrDefault(),
                                                        Codigo = s.codigoOportunidadeProduto,
                                                        IDTabelaDePreco = s.idTabelaPrecoOportunidadeProduto.GetValueOrDefault(),
                                                        NomeProduto = s.Produto,
                                                        Quantidade = s.quantidadeOportunidadeProduto.GetValueOrDefault(),
                                                        Sigla = s.siglaOportunidadeProduto,
                                                        Valor = s.valorOportunidadeProduto.GetValueOrDefault()
                                                    }).ToList() ?? new List<Oportunidade_Produto>();

                        // Builds the Produto summary label. With a single line it is that
                        // product's name. With products A, B and C it becomes "A | B | C", with no
                        // separator after the last one.
                        if (item.Produtos != null && item.Produtos.Count > 0)
                        {
                            if (item.Produtos.Count == 1)
                            {
                                item.Produto = item.Produtos.ElementAt(0).NomeProduto;
                            }
                            else
                            {
                                var NomeProduto = string.Empty;
                                foreach (var prod in item.Produtos)
                                {
                                    // A separator is added unless IndexOf reports the last
                                    // position, so the label never ends in " | ".
                                    NomeProduto += item.Produtos.IndexOf(prod) == (item.Produtos.Count - 1) ? prod.NomeProduto : prod.NomeProduto + " | ";
                                }
                                item.Produto = NomeProduto;
                            }
                        }
                    }
                }
                else
                {
                    // In light mode the rows are returned as they are, without Produtos or the
                    // Produto label being filled here.
                    result = registros;
                }
            }
            catch (Exception e)
            {
                // The exception is reported through DCUtils.EnviaInsights and swallowed. Callers
                // must handle a null return, which differs from an empty list meaning no matches.
                DCUtils.EnviaInsights(e);
                return null;
            }

            // idsProduto is a comma-separated list compared as text against IDProduto.ToString().
            // For "12,15", an opportunity is kept if any of its products has id 12 or 15. An entry
            // with spaces, such as " 15", never matches.
            if (!string.IsNullOrEmpty(idsProduto))
            {
                var arrIdsProduto = idsProduto.Split(',');

                var oportunidades = new List<Oportunidade>();

                foreach (var item in result)
                    foreach (var produto in item.Produtos)
                        if (arrIdsProduto.Contains(produto.IDProduto.ToString()))
                        {
                            oportunidades.Add(item);
                            // Leaves the product loop at the first match, so each opportunity is
                            // added at most once and keeps its original order.
                            break;
                        }


                return oportunidades;
            }
            else if (!string.IsNullOrEmpty(idsGrupoProduto))
            {
                // idsGrupoProduto is also split on commas and compared as text against class ids.
                var arrIdsGrupoProduto = idsGrupoProduto.Split(',');

                var oportunidades = new List<Oportunidade>();

                // The grouping level comes from configuration. A missing setting or a non-numeric
                // value leaves _nivelGrupo at 0, because TryParse fails on null or bad text.
                var nivelGrupo = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_GRUPO, null);

                int _nivelGrupo = 0;
                int.TryParse(nivelGrupo?.valor, out _nivelGrupo);


                foreach (var item in result)
                {
                    // Only the single product id carried on the opportunity object is checked. In
                    // the full query, that is the product of the first row kept by the grouping,
                    // not every product in Produtos.
                    var classesProdutos = ClasseProdutoRepository.Instance.GetClassePorNivel_Produto((long)item.idProdutoOportunidadeProduto, _nivelGrupo);

                    // An opportunity is kept only when a class exists at that level and its id is
                    // in the requested list. A null class lookup simply excludes it.
                    if (classesProdutos != null)
                        if (arrIdsGrupoProduto.Contains(classesProdutos.idClasseProduto.ToString()))
                            oportunidades.Add(item);
                }

                return oportunidades;
            }

            // Reached when neither filter string is given. The list is unfiltered and may be
            // empty.
            return result;
        }
    }
}
