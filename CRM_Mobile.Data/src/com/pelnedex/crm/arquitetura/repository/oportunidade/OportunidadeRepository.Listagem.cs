/*
 * Builds and runs the opportunity listing query for the current user, then narrows the result in
 * memory. GetOportunidades builds SQL text from several pieces: a stored location subquery, an
 * optional join and filter on linked order items, region and machine-type conditions, and an
 * optional wrapper on the date of last change. Only the opportunity, situation and funnel values
 * are bound as parameters. When products and services are requested, the flat rows (one per
 * opportunity, product and service icon) are folded into one Oportunidade each. Creation date,
 * partner, product and product-group filters then run over that list in turn, each feeding the
 * next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain.oportunidade;
using System.Net.Http;
using Newtonsoft.Json;
using com.pelnedex.crm.utils;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using Newtonsoft.Json.Linq;
using static com.pelnedex.crm.utils.enuns.Attributes;
using com.pelnedex.crm.utils.enuns;
using System.Data;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.servicoatendimento;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository
    {
        /// <summary>
        /// Returns the opportunities of the logged-in user, or null if building, running or folding
        /// the query throws. Passing -1 for IDOportunidade, Situacao or IDFunil switches that SQL
        /// filter off. trazerProdutosEServicos selects the detailed query with product and service
        /// columns; otherwise a DISTINCT query returns one row per opportunity and leaves Produtos
        /// unfilled. The in-memory filters on creation date, partner, product ids and group ids
        /// apply afterwards.
        /// </summary>
        public List<Oportunidade> GetOportunidades(long IDFunil,
                                                    decimal Situacao,
                                                    long? IDOportunidade,
                                                    bool trazerProdutosEServicos = true,
                                                    string idsProduto = null,
                                                    string idsGrupoProduto = null,
                                                    DateTime? dataInicial = null,
                                                    DateTime? dataFinal = null,
                                                    long? idCooperado = null,
                                                    int? filtroVinculoPedido = null,
                                                    DateTime? dataInicialUlt = null,
                                                    DateTime? dataFinalUlt = null,
                                                    long? TipoDeMaquina = null)
        {
            // When set, the LOCAL column shows "CNPJ - description" for locations that have a CNPJ
            // and only the description otherwise.
            bool enviaCnpjLocalPdrUsr = MobileContext.Instance.exibeCNPJnoLocal();
            // Each value appears twice to match the "(column = ? OR -1 = ?)" pairs in the WHERE
            // clause, in the same order: opportunity, situation, funnel. Reordering this list
            // would bind values to the wrong placeholders.
            List<Object> parameter = new List<object> { IDOportunidade, IDOportunidade, Situacao, Situacao, IDFunil, IDFunil };
            // result holds the raw joined rows; result2 holds one entry per opportunity and then
            // the progressively filtered list.
            List<com.pelnedex.crm.domain.oportunidade.Oportunidade> result = null;
            List<com.pelnedex.crm.domain.oportunidade.Oportunidade> result2 = null;
            string condRegiaoTRR = string.Empty;
            string exibir_oportunidades = null;
            // l becomes the SQL that lists the allowed location ids, n the optional join with
            // order items, and cond first the order-link filter and later the whole query text.
            string l;
            string n;
            string cond;
            // Pushes the end of the last-change range to 23:59:59 of the same day. A midnight
            // value, for example, becomes one second before the next midnight.
            if (dataFinalUlt != null)
            {
                dataFinalUlt = dataFinalUlt.Value.AddHours(23);
                dataFinalUlt = dataFinalUlt.Value.AddMinutes(59);
                dataFinalUlt = dataFinalUlt.Value.AddSeconds(59);
            }
            // The region condition is written against alias F, which both queries below use for
            // LOCAL. It is added only when the context has at least one region id.
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                condRegiaoTRR = $" AND {FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("F")}";
            }
            try
            {
                // A missing setting and a lookup failure both fall back to "0", which hides
                // inactive partners and locations. Only "1" shows them.
                exibir_oportunidades = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_OPORTUNIDADES_DE_PARCEIROS_E_LOCAIS_INATIVOS)?.valor ?? "0";
            }
            catch
            {
                exibir_oportunidades = "0";
            }
            // The location subquery comes from the Descricao attribute of the enum value, and its
            // placeholders are filled in next.
            l = Attributes.KeyValueAttribute.GetFirst("Descricao", DCEnums.ProceduresOportunidade.sp_oportunidades_tipo_ativo).GetValue<string>();
            l = l.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
            // @LOCALATIVOLE must be replaced before @LOCALATIVO because the shorter token is a
            // prefix of the longer one. Swapping these two lines would leave a stray "LE" after
            // the inserted condition.
            l = l.Replace("@LOCALATIVOLE", exibir_oportunidades.Equals("1") ? "" : "AND COALESCE(LE.ATIVO, 1) = 1");
            l = l.Replace("@LOCALATIVO", exibir_oportunidades.Equals("1") ? "" : "AND COALESCE(L.ATIVO, 1) = 1");
            n = "";
            cond = "";
            // The join sums item quantities per opportunity product over orders whose SITUACAO is
            // not 5, so an opportunity product appears here only if some such order item points to
            // it. It is added for any non-null filter value, but only the three known values add a
            // condition. Any other value keeps every row.
            if (filtroVinculoPedido != null)
            {
                n = @" LEFT JOIN (SELECT
				                                                PEDITE.IDOPORTUNIDADE_PRODUTO
				                                                , SUM(PEDITE.QUANTIDADE) AS QUANTIDADE
			                                                FROM
				                                                PVPEDIDOITEM PEDITE
				                                                JOIN PVPEDIDO PED ON PED.IDPVPEDIDO = PEDITE.IDPVPEDIDO
			                                                WHERE
				                                                PED.SITUACAO != 5
				                                                AND PEDITE.IDOPORTUNIDADE_PRODUTO IS NOT NULL
			                                                GROUP BY
				                                                PEDITE.IDOPORTUNIDADE_PRODUTO) AS OPORT_PEDIDO
	                                                ON OPORT_PEDIDO.IDOPORTUNIDADE_PRODUTO = OP.IDOPORTUNIDADE_PRODUTO ";
                switch (filtroVinculoPedido)
                {
                    case (int)DCEnums.FILTRO_VINCULO_OPORTUNIDADE_PEDIDO.SEM_VINCULO:
                        cond = " AND OPORT_PEDIDO.IDOPORTUNIDADE_PRODUTO IS NULL ";
                        break;
                    case (int)DCEnums.FILTRO_VINCULO_OPORTUNIDADE_PEDIDO.COM_VINCULO:
                        cond = " AND OPORT_PEDIDO.IDOPORTUNIDADE_PRODUTO IS NOT NULL ";
                        break;
                    // With saldo the product must be linked and still under-ordered. For example,
                    // 10 units on the opportunity against 6 summed in orders passes, and 10
                    // against 10 does not.
                    case (int)DCEnums.FILTRO_VINCULO_OPORTUNIDADE_PEDIDO.COM_SALDO:
                        cond = @" AND OPORT_PEDIDO.IDOPORTUNIDADE_PRODUTO IS NOT NULL 
                                                      AND OPORT_PEDIDO.QUANTIDADE < OP.QUANTIDADE ";
                        break;
                }
            }
            try
            {
                // Both branches build the full query into cond, interpolating the filter text cond
                // held until now. Everything later is appended to or wrapped around the complete
                // statement. The location and region conditions are AND-ed into the WHERE clause,
                // so a row must meet both.
                if (trazerProdutosEServicos)
                {
                    // The detailed query repeats each opportunity once per matching product row
                    // and once per open-appointment service icon. The C# grouping after Select
                    // folds these rows back together. The order-link join {n} refers to
                    // OP.IDOPORTUNIDADE_PRODUTO, which the OP subquery exposes.
                    cond = $@"SELECT A.IDOPORTUNIDADE,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.VALOR,
                                    A.DATAHORA,
                                    A.TIPODEMAQUINA,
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
                                    {(enviaCnpjLocalPdrUsr ? "CASE WHEN F.CNPJ IS NULL THEN F.DESCRICAO ELSE TRIM(F.CNPJ || ' - ' || COALESCE(F.DESCRICAO, '')) END" : "F.DESCRICAO")} AS LOCAL,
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
                                    A.IDOPORTUNIDADETERMOMETRO,
                                    A.IDOPORTUNIDADE_TIPO_STATUS,
                                    A.DATAOPORTUNIDADE_TIPO_STATUS,   
                                    ODF.NOMENCLATURA,
                                    ODF.FORMATODATA,
                                    CASE
                                      WHEN (SELECT COUNT(*) FROM OPORTUNIDADE_MAQUINA OM WHERE (OM.IDOPORTUNIDADE = A.IDOPORTUNIDADE)) > 0 THEN 1
                                      ELSE 0
                                    END AS POSSUIMAQUINAUSADA,                                    
                                    TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    A.MOEDA,
                                    COALESCE(A.CAMBIO, 1) AS CAMBIO,
                                    A.CODIGO AS CODIGO,
                                     CASE
                                      WHEN (SELECT COUNT(*) FROM PVPEDIDO PVP WHERE (PVP.IDOPORTUNIDADE = A.IDOPORTUNIDADE)) > 0 THEN 1
                                    ELSE 0
                                    END AS POSSUIPVPEDIDO,
                                    (SELECT MAX(DATAHORA) FROM (
					                                        SELECT DATAHORA FROM OPORTUNIDADE_HISTORICO WHERE IDOPORTUNIDADE = A.IDOPORTUNIDADE 
						                                        UNION
					                                        SELECT DATAHORA FROM OPORTUNIDADE_NOTA WHERE IDOPORTUNIDADE = A.IDOPORTUNIDADE 
                                                                UNION
										                    SELECT DATAHORAAGENDAMENTO FROM AGENDA WHERE IDOPORTUNIDADE = A.IDOPORTUNIDADE) as foo) AS DATAULTIMAALTERACAO
                               FROM OPORTUNIDADE A
                              INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                              INNER JOIN OPORTUNIDADE_FUNIL FUNIL ON FUNIL.IDOPORTUNIDADE_FUNIL = B.IDOPORTUNIDADE_FUNIL
                              INNER JOIN PARCEIRO C USING(IDPARCEIRO)
                               LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON (A.IDTIPOORIGEMCLIENTEOPORTUNIDADE = TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE)
                               LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                               LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                              LEFT JOIN LOCAL F ON F.IDLOCAL = A.IDLOCAL
                               LEFT JOIN OPORTUNIDADE_MOTIVO G USING(IDOPORTUNIDADE_MOTIVO)
                               LEFT JOIN GRAUDEINFLUENCIA H ON H.IDGRAUDEINFLUENCIA = D.IDGRAUDEINFLUENCIA
                                LEFT JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO ODFE ON ODFE.IDOPORTUNIDADE_FUNIL = FUNIL.IDOPORTUNIDADE_FUNIL
                                LEFT JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO ODF ON  ODF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO = ODFE.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO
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
                                {n}
                              WHERE (A.IDOPORTUNIDADE = ? OR -1 = ?)
                                AND (COALESCE(A.SITUACAO, 0) = ? OR -1 = ?)
                                AND (B.IDOPORTUNIDADE_FUNIL = ? OR -1 = ?)   
                                AND (A.IDLOCAL IN ({l}) OR A.IDLOCAL IS NULL)
                                {condRegiaoTRR}
                                {cond}";
                }
                else
                {
                    // Products are joined here only so the order-link filter can refer to OP.
                    // Their columns are not selected, so DISTINCT collapses the repeated product
                    // rows back to one per opportunity.
                    cond = $@"SELECT DISTINCT A.IDOPORTUNIDADE,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.TIPODEMAQUINA,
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
                                    {(enviaCnpjLocalPdrUsr ? "CASE WHEN F.CNPJ IS NULL THEN F.DESCRICAO ELSE TRIM(F.CNPJ || ' - ' || COALESCE(F.DESCRICAO, '')) END" : "F.DESCRICAO")} AS LOCAL,
                                    F.ENDERECO AS LOCAL_ENDERECO,
                                    G.DESCRICAO AS MOTIVO,
                                    H.DESCRICAO AS GRAUDEINFLUENCIA,
                                    D.EMAIL AS EMAILCONTATO,
                                    D.TELEFONE AS TELEFONECONTATO,
                                    A.IDOPORTUNIDADE_TIPO_STATUS,
                                    A.IDOPORTUNIDADETERMOMETRO,
                                    A.DATAOPORTUNIDADE_TIPO_STATUS,
                                    ODF.NOMENCLATURA,
                                    ODF.FORMATODATA,
                                    CASE
                                      WHEN (SELECT COUNT(*) FROM OPORTUNIDADE_MAQUINA OM WHERE (OM.IDOPORTUNIDADE = A.IDOPORTUNIDADE)) > 0 THEN 1
                                      ELSE 0
                                    END AS POSSUIMAQUINAUSADA,
                                    TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    A.MOEDA,
                                    COALESCE(A.CAMBIO, 1) AS CAMBIO,
                                    A.CODIGO AS CODIGO,
                                    CASE
                                      WHEN (SELECT COUNT(*) FROM PVPEDIDO PVP WHERE (PVP.IDOPORTUNIDADE = A.IDOPORTUNIDADE)) > 0 THEN 1
                                    ELSE 0
                                    END AS POSSUIPVPEDIDO,
                                    (SELECT MAX(DATAHORA) FROM (
					                                        SELECT DATAHORA FROM OPORTUNIDADE_HISTORICO WHERE IDOPORTUNIDADE = A.IDOPORTUNIDADE 
						                                        UNION
					                                        SELECT DATAHORA FROM OPORTUNIDADE_NOTA WHERE IDOPORTUNIDADE = A.IDOPORTUNIDADE 
                                                                UNION
										                    SELECT DATAHORAAGENDAMENTO FROM AGENDA WHERE IDOPORTUNIDADE = A.IDOPORTUNIDADE) as foo) AS DATAULTIMAALTERACAO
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
                                LEFT JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO ODFE ON ODFE.IDOPORTUNIDADE_FUNIL = B.IDOPORTUNIDADE_FUNIL
                                LEFT JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO ODF ON  ODF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO = ODFE.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO
                               {n}
                              WHERE (A.IDOPORTUNIDADE = ? OR -1 = ?)
                                AND (COALESCE(A.SITUACAO, 0) = ? OR -1 = ?)
                                AND (B.IDOPORTUNIDADE_FUNIL = ? OR -1 = ?)
                                AND (A.IDLOCAL IN ({l}) OR A.IDLOCAL IS NULL)
                                {condRegiaoTRR}
                                {cond}";
                }
                // The user id is written into the text rather than bound. It restricts every
                // branch to opportunities owned by the logged-in user.
                cond += string.Format(" AND A.IDUSUARIO = {0} ", MobileContext.Instance.getIdUsuario());
                // Partner activity is checked only when the setting is "0". The location activity
                // rules were already placed into the location subquery above.
                if (exibir_oportunidades.Equals("0"))
                {
                    cond += " AND C.ATIVO = 1 ";
                }
                // NOVAS and USADAS each match their own value, and NOVAS_OU_USADAS matches either
                // through an IN list. Any other value leaves machine type unfiltered.
                if (TipoDeMaquina != null)
                {
                    long[] listTipoMaquina = { (long)DCEnums.TipoMaquinaFiltro.NOVAS, (long)DCEnums.TipoMaquinaFiltro.USADAS };
                    switch (TipoDeMaquina.Value)
                    {
                        case (long)DCEnums.TipoMaquinaFiltro.NOVAS:
                            cond += string.Format(" AND A.TIPODEMAQUINA = {0}", (long)DCEnums.TipoMaquinaFiltro.NOVAS);
                            break;
                        case (long)DCEnums.TipoMaquinaFiltro.USADAS:
                            cond += string.Format(" AND A.TIPODEMAQUINA = {0}", (long)DCEnums.TipoMaquinaFiltro.USADAS);
                            break;
                        case (long)DCEnums.TipoMaquinaFiltro.NOVAS_OU_USADAS:
                            cond += " AND A.TIPODEMAQUINA IN (" + String.Join(", ", listTipoMaquina) + ")";
                            break;
                    }
                }
                // filtro por ultima alteracao
                if (dataInicialUlt != null && dataFinalUlt != null)
                {
                    cond = @"SELECT * FROM (" + cond + @") AS OPORTUNIDADE WHERE DATE((SELECT MAX(DATAHORA) FROM (
					                                            SELECT DATAHORA FROM OPORTUNIDADE_HISTORICO WHERE IDOPORTUNIDADE = OPORTUNIDADE.IDOPORTUNIDADE 
						                                            UNION
					                                            SELECT DATAHORA FROM OPORTUNIDADE_NOTA WHERE IDOPORTUNIDADE = OPORTUNIDADE.IDOPORTUNIDADE 
                                                                    UNION
										                        SELECT DATAHORAAGENDAMENTO FROM AGENDA WHERE IDOPORTUNIDADE = OPORTUNIDADE.IDOPORTUNIDADE) AS FOO))
                                BETWEEN DATE('" + dataInicialUlt.Value.ToString("yyyy-MM-dd") + "') AND DATE('" + dataFinalUlt.Value.ToString("yyyy-MM-dd") + "') ";
                }
                // The six values are bound in order to the six placeholders, which sit in the
                // WHERE clause of the inner query even when the last-change wrapper is present.
                result = Select<com.pelnedex.crm.domain.oportunidade.Oportunidade>(cond, parameter.ToArray());
                if (trazerProdutosEServicos)
                {
                    // The first row of each opportunity serves as the representative, and the
                    // lists are then rebuilt for it from all of its rows.
                    result2 = result.GroupBy(s => s.IDOportunidade)
                                .Select(s => s.FirstOrDefault()).ToList();

                    foreach (var item in result2)
                    {
                        // Services come from rows whose service opportunity id is this
                        // opportunity, keeping one entry per distinct icon.
                        item.ServicosAtendimento = result.Where(s => s.idOportunidadeServicoatendimento == item.IDOportunidade)
                                                         .GroupBy(s => s.iconeServicoAtendimento).Select(g => g.First())
                                                         .Select(s => new ServicoAtendimento
                                                         {
                                                             IDOportunidade_Servico = s.idOportunidadeServicoatendimento,
                                                             icone = s.iconeServicoAtendimento
                                                         }).ToList() ?? new List<ServicoAtendimento>();


                        // Products are built from every row of this opportunity, so a product
                        // repeats once per service icon on that opportunity. Missing numeric
                        // columns become 0.
                        item.Produtos = result.Where(s => s.idOportunidadeOportunidadeProduto == item.IDOportunidade)
                                              .Select(s => new Oportunidade_Produto
                                              {
                                                  IDProduto = s.idProdutoOportunidadeProduto.Value,
                                                  IDOportunidade = s.idOportunidadeOportunidadeProduto ?? 0,
                                                  IDOportunidade_Produto = s.idOportunidadeProduto ?? 0,
                                                  Codigo = s.codigoOportunidadeProduto,
                                                  IDTabelaDePreco = s.idTabelaPrecoOportunidadeProduto ?? 0,
                                                  NomeProduto = s.Produto,
                                                  Quantidade = s.quantidadeOportunidadeProduto ?? 0,
                                                  Sigla = s.siglaOportunidadeProduto,
                                                  Valor = s.valorOportunidadeProduto ?? 0
                                              }).ToList() ?? new List<Oportunidade_Produto>();

                        //remove itens repetidos de produtos
                        item.Produtos = item.Produtos.GroupBy(x => x.IDOportunidade_Produto)
                                                            .Select(x => x.First()).ToList();

                        // One product gives its own name as the label. Several are joined with " |
                        // " and no trailing separator, so A, B and C become "A | B | C". An
                        // opportunity with no products keeps whatever Produto the row carried.
                        if (item.Produtos != null && item.Produtos.Count > 0)
                        {
                            if (item.Produtos.Count == 1)
                            {
                                item.Produto = item.Produtos[0].NomeProduto;
                            }
                            else
                            {
                                String produtos = string.Empty;
                                foreach (var value in item.Produtos)
                                {
                                    produtos += (item.Produtos.IndexOf(value) == item.Produtos.Count - 1) ? value.NomeProduto : value.NomeProduto + " | ";
                                }
                                item.Produto = produtos;
                            }
                        }
                    }
                }
                else
                {
                    // Without products and services the DISTINCT rows are already one per
                    // opportunity.
                    result2 = result;
                }
            }
            catch (Exception ex)
            {
                // Failures are reported and turned into a null return, so callers must handle null
                // as well as an empty list. The in-memory filters below are then skipped.
                DCUtils.EnviaInsights(ex);
                return null;
            }
            //filtro data
            if (dataInicial != null)
            {
                List<Oportunidade> result1 = new List<Oportunidade>();
                foreach (var item in result2)
                {
                    var dataCriacao = new DateTime(((DateTime)item.DataCriacao).Year, ((DateTime)item.DataCriacao).Month, ((DateTime)item.DataCriacao).Day);
                    if (dataCriacao >= dataInicial && dataCriacao <= dataFinal)
                    {
                        result1.Add(item);
                    }
                }
                // This shortcut fires only when idCooperado is exactly 0, not null. A null id with
                // no product filters reaches the same list through the final return.
                if (idCooperado == 0 && string.IsNullOrEmpty(idsProduto) && string.IsNullOrEmpty(idsGrupoProduto))
                {
                    return result1;
                }
                result2 = result1;
            }
            //filtro de cooperado
            if (idCooperado != null && idCooperado != 0)
            {
                List<Oportunidade> result1 = new List<Oportunidade>();
                foreach (var item in result2)
                {
                    if (item.IDParceiro == idCooperado)
                        result1.Add(item);
                }
                if (string.IsNullOrEmpty(idsProduto) && string.IsNullOrEmpty(idsGrupoProduto))
                {
                    return result1;
                }
                result2 = result1;
            }

            // filtro produto
            if (!string.IsNullOrEmpty(idsProduto))
            {
                string[] produtosSelecionados = idsProduto.Split(',');
                List<Oportunidade> result1 = new List<Oportunidade>();
                foreach (var item in result2)
                {
                    foreach (var produto in item.Produtos)
                    {
                        // One matching product is enough, and the break keeps an opportunity from
                        // being added twice.
                        if (produtosSelecionados.Contains(produto.IDProduto.ToString()))
                        {
                            result1.Add(item);
                            break;
                        }
                    }
                }
                return result1;
            }

            //filtro grupo de produto
            if (!string.IsNullOrEmpty(idsGrupoProduto))
            {
                string[] gruposSelecionados = idsGrupoProduto.Split(',');
                List<Oportunidade> result1 = new List<Oportunidade>();


                Configuracao nivelMaquinaGrupo = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_GRUPO);
                int nivel = 0;
                int.TryParse(nivelMaquinaGrupo?.valor, out nivel);

                foreach (var item in result2)
                {
                    foreach (var produto in item.Produtos)
                    {
                        // This runs one class lookup for every product of every opportunity.
                        // Products with no class at that level cannot match.
                        var classe = classeproduto.ClasseProdutoRepository.Instance.GetClassePorNivel_Produto(produto.IDProduto, nivel);
                        if (classe != null)
                        {
                            if (gruposSelecionados.Contains(classe.idClasseProduto.ToString()))
                            {
                                result1.Add(item);
                                break;
                            }
                        }
                    }
                }
                return result1;
            }
            // The list reaches this point after the active date and partner filters when no
            // product or group ids were given.
            return result2;
        }
    }
}
