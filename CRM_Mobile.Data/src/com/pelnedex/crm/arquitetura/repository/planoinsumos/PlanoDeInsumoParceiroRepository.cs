/*
 * Reads and writes partner input plans in the PLANODEINSUMOPARCEIRO table and its item rows, using
 * the Select, Insert, Execute and Delete helpers of the Repository base class. Callers reach it
 * through a shared instance created on first use. The list query scopes rows to the branch,
 * company, user and locations taken from MobileContext, and can also filter by partner, start date
 * and a set of situation flags. GetPorID loads one plan, and existe and Salvar build on it to
 * choose between INSERT and UPDATE. The PlanoDeInsumoParceiro_GetDados* methods return flat row
 * types, nested in this class, for one plan's header, items, receipts, invoices and per-product
 * summary. Excluir removes a plan's items and then the plan inside one transaction, and
 * getSafra_PlanoDeInsumos lists seasons whose package and price list are in force today.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;
using com.pelnedex.crm.contracts;
using SQLite;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.domain.safra;

namespace com.pelnedex.crm.arquitetura.repository.planoinsumos
{
    /// <summary>
    /// Repository for PlanoDeInsumoParceiro rows; its methods share no mutable state besides the
    /// singleton field, so each call builds its own SQL and parameter list from scratch.
    /// </summary>
    public class PlanoDeInsumoParceiroRepository : Repository<PlanoDeInsumoParceiro>, IRepository<PlanoDeInsumoParceiro>
    {

        #region Singleton
        /// <summary>
        /// Backing field for Instance; stays null until the first read of Instance.
        /// </summary>
        private static PlanoDeInsumoParceiroRepository instance;
        /// <summary>
        /// Lazily creates the repository on first access and returns that same object on every
        /// later access.
        /// </summary>
        public static PlanoDeInsumoParceiroRepository Instance {
            get
            {
                if (instance == null)
                {
                    instance = new PlanoDeInsumoParceiroRepository();
                }
                return instance;
            }
        } 
        #endregion

        #region Public functions

        /// <summary>
        /// Removes one plan: first every ITEMPLANODEINSUMOPARCEIRO row whose
        /// IDPLANODEINSUMOPARCEIRO matches, then the plan row itself, between BeginTransaction and
        /// Commit. Items go first so no item row is left pointing at a plan that no longer exists.
        /// The method returns true once Commit returns; it does not check how many rows were
        /// deleted.
        /// </summary>
        public bool Excluir(long IDPlanoDeInsumoParceiro)
        {
            BeginTransaction();
            Delete("ITEMPLANODEINSUMOPARCEIRO", "IDPLANODEINSUMOPARCEIRO", IDPlanoDeInsumoParceiro, true);
            Delete("PLANODEINSUMOPARCEIRO", IDPlanoDeInsumoParceiro, true);
            Commit(true);
            return true;
        }

        /// <summary>
        /// The partner's input plans of any date.
        /// </summary>
        public List<PlanoDeInsumoParceiro> getPlanosDeInsumosPorParceiroEData(long? IDParceiro)
        {
            // Passing null for both dataInicio and filtros means no date condition is added and no
            // situation filter is applied, so only the branch, company, user, location and partner
            // conditions remain.
            return getPlanosDeInsumosPorParceiroEData(IDParceiro, null, null);
        }

        /// <summary>
        /// Builds the plan list query in three layers: a fixed SELECT with joins, optional WHERE
        /// pieces for partner and date, and an optional situation clause built from filtros. The
        /// placeholders that appear depend on which optional pieces are present, so the parameter
        /// list below is filled in the same order as those placeholders appear in the text. A null
        /// IDParceiro returns plans for all partners that pass the other conditions.
        /// </summary>
        public List<PlanoDeInsumoParceiro> getPlanosDeInsumosPorParceiroEData(long? IDParceiro, DateTime? dataInicio, bool[] filtros = null)
        {
            // Positional values for the ? placeholders; the order in which they are added must
            // match the order of the placeholders in sql.
            List<object> Parametros = new List<object>();
            //Buscar os ids dos locais cadastrados para o usuario
            String valueIDS_Local = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
            // The @IDUSUARIO token in that text is replaced with the current user id as plain text
            // rather than bound as a parameter, because the fragment is concatenated into sql and
            // adds no ? placeholders.
            valueIDS_Local = valueIDS_Local.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // The SINCRONIZADO expression depends on DCUtils.VersaoSync(). When it returns 1, a
            // row counts as synced when no DCDATACHANGED row with this id, table name
            // 'PLANODEINSUMOPARCEIRO' and COMMAND = 1 joins to it. For any other value, the
            // PIP.SYNCED column decides. The LISTADEPRECO join keeps a plan only when its package
            // has a price list whose validity range covers the date part of DATAHORACADASTRO. A
            // null DATAFIMVIGENCIA is replaced by that same date, so the range is open-ended. A
            // package with two lists in force on that date yields the plan once per list. The date
            // condition admits a plan when the attendance starts on or after dataInicio, has no
            // start, or when the plan was registered on or after dataInicio; for that reason
            // dataInicio is bound twice.
            String sql = @"SELECT PIP.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO, 
                                   PIP.IDATENDIMENTO AS IDATENDIMENTO,
                                   PIP.IDEMPRESA,
                                   L.IDLOCAL AS IDLOCAL,
                                   L.DESCRICAO AS LOCAL,
                                   C.IDCULTURA AS IDCULTURA,
                                   C.DESCRICAO AS CULTURA,
                                   PIP.DATABASE AS DATABASE,
                                   C.CODIGO AS CULTURA_CODIGO,
                                   PIP.DATAHORACADASTRO AS DATAHORACADASTRO,
                                   PIP.DATAPAGAMENTO AS DATAPAGAMENTO,
                                   PIP.DATASEGUNDOPAGAMENTO AS DATASEGUNDOPAGAMENTO,
                                   PIP.VALORTOTALBRUTO AS VALORTOTALBRUTO,
                                   PIP.VALORTOTALLIQUIDO AS VALORTOTALLIQUIDO,
                                   PIP.VALORTOTALPAGO AS VALORTOTALPAGO,
                                   PIP.VALORTOTALSALDO AS VALORTOTALSALDO,
                                   PIP.VALORTOTALDESCONTO AS VALORTOTALDESCONTO,
                                   PIP.DATAENTREGATROCA AS DATAENTREGATROCA,
                                   PIP.UNITARIOBRUTOTROCA AS UNITARIOBRUTOTROCA,
                                   PIP.PERCENTUALFUNRURALTROCA AS PERCENTUALFUNRURALTROCA,
                                   PIP.UNITARIOLIQUIDOTROCA AS UNITARIOLIQUIDOTROCA,
                                   PIP.CORRIGIDOTROCA AS CORRIGIDOTROCA,
                                   PIP.QUANTIDADESCTROCA AS QUANTIDADESCTROCA,
                                   PIP.QUANTIDADEKGTROCA AS QUANTIDADEKGTROCA,
                                   PIP.OBSERVACAO AS OBSERVACAO,
                                   P.IDPARCEIRO AS IDPARCEIRO,
                                   PIP.IDUSUARIO AS IDUSUARIO,
                                   P.NOME AS PARCEIRO,
                                   COALESCE(P.BLOQUEADO, 0) AS PARCEIROBLOQUEADO,
                                   L.IDLOCAL AS IDLOCAL,
                                   L.DESCRICAO AS LOCAL,
                                   S.IDSAFRA AS IDSAFRA,
                                   S.DESCRICAO AS SAFRA,
                                   S.CODIGO AS SAFRA_CODIGO,
                                   PPI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                   PPI.DESCRICAO AS PACOTEPLANODEINSUMO,
                                   LDP.IDLISTADEPRECO AS IDLISTADEPRECO,
                                   LDP.DESCRICAO AS LISTADEPRECO,
                                   PIP.DATAHORAULTIMAALTERACAO AS DATAHORAULTIMAALTERACAO,
                                   PIP.SITUACAO AS SITUACAO,
                                   PIP.SEQUENCIA AS SEQUENCIA,
                                   PIP.IDENTIFICACAO AS IDENTIFICACAO,
                                   PIP.TROCA AS TROCA,
                                   PIP.PACOTE AS PACOTE,
                                   PIP.CONDICAOCAMPANHA AS CONDICAOCAMPANHA,
                                   F.IDFILIAL AS IDFILIALPREVFATURAMENTO,
                                   LF.DESCRICAO AS FILIALPREVFATURAMENTO,
                                   PIP.DATAHORAEXPORTACAO AS DATAHORAEXPORTACAO,
                                    (CASE
                                     " + (DCUtils.VersaoSync() == 1 ? @"WHEN DCDC.ID IS NULL THEN 1" : @"WHEN PIP.SYNCED = 1 THEN '1'") + @"
                                     ELSE '0'
                                    END) AS SINCRONIZADO,

                                   PIP.MENSAGEMEXPORTACAO AS MENSAGEMEXPORTACAO,
                                   PIP.MOTIVOCANCELAMENTO
                              FROM PLANODEINSUMOPARCEIRO PIP
                             INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PIP.IDATENDIMENTO
                             INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PIP.IDPARCEIRO
                             INNER JOIN CULTURA C ON C.IDCULTURA = PIP.IDCULTURA
                             INNER JOIN LOCAL L ON L.IDLOCAL = PIP.IDLOCAL
                             INNER JOIN SAFRA S ON S.IDSAFRA = PIP.IDSAFRA
                             INNER JOIN FILIAL F ON F.IDFILIAL = PIP.IDFILIALPREVFATURAMENTO
                             INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                             INNER JOIN PACOTEPLANODEINSUMO PPI ON PPI.IDPACOTEPLANODEINSUMO = PIP.IDPACOTEPLANODEINSUMO
                             INNER JOIN LISTAPRECOPACOTEDEINSUMO LPPDI ON LPPDI.IDPACOTEPLANODEINSUMO = PPI.IDPACOTEPLANODEINSUMO
                             INNER JOIN LISTADEPRECO LDP ON LDP.IDLISTADEPRECO = LPPDI.IDLISTADEPRECO
                                                        AND DATE(PIP.DATAHORACADASTRO) BETWEEN LDP.DATAINICIOVIGENCIA AND COALESCE(LDP.DATAFIMVIGENCIA, DATE(PIP.DATAHORACADASTRO))
                             LEFT JOIN DCDATACHANGED DCDC ON DCDC.ID = PIP.IDPLANODEINSUMOPARCEIRO 
                                                            AND DCDC.TABLENAME = 'PLANODEINSUMOPARCEIRO' 
                                                            AND DCDC.COMMAND = 1
                             WHERE A.IDFILIAL = ? 
                               " + (IDParceiro.HasValue ? " AND A.IDPARCEIRO = ? " : "") + @"
                               " + (dataInicio.HasValue ? " AND ((A.DATAINICIO >= ? OR A.DATAINICIO IS NULL) OR (DATE(PIP.DATAHORACADASTRO) >= ?)) " : "") + @"
                               AND PIP.IDEMPRESA = ?
                               AND PIP.IDUSUARIO = ?
                               AND PIP.IDLOCAL IN (" + valueIDS_Local + ")";

            // The situation filter is applied only when exactly six flags are given; a null array
            // or any other length leaves the query without a SITUACAO condition.
            if (filtros != null && filtros.Length == 6)
            {
                // Flag positions: 0 EM ABERTO, 1 PENDENTE, 2 APROVADO, 3 FATURADO TOTAL, 4
                // CANCELADO, 5 BLOQUEADO; callers must keep this order.
                bool emAberto = filtros[0];
                bool aguardandoAprovacao = filtros[1];
                bool aprovado = filtros[2];
                bool faturado = filtros[3];
                bool cancelado = filtros[4];
                bool bloqueado = filtros[5];

                // só faz sentido filtrar se NÃO estiverem todos marcados
                if (!(emAberto && aguardandoAprovacao && aprovado && faturado && cancelado && bloqueado))
                {
                    // Collects one equality per checked flag, joined with OR. For example, flags
                    // {true, false, true, false, false, false} produce "PIP.SITUACAO = 'EM ABERTO'
                    // OR PIP.SITUACAO = 'APROVADO'".
                    string condicaoSituacao = "";

                    // The first checked flag starts the string; each later branch prepends " OR "
                    // only when something is already there, so no leading OR appears.
                    if (emAberto)
                        condicaoSituacao = "PIP.SITUACAO = 'EM ABERTO'";

                    // Same pattern for the PENDENTE situation, which is selected by the second
                    // flag.
                    if (aguardandoAprovacao)
                    {
                        if (!string.IsNullOrEmpty(condicaoSituacao))
                            condicaoSituacao += " OR ";
                        condicaoSituacao += "PIP.SITUACAO = 'PENDENTE'";
                    }

                    // Same pattern for APROVADO, selected by the third flag.
                    if (aprovado)
                    {
                        if (!string.IsNullOrEmpty(condicaoSituacao))
                            condicaoSituacao += " OR ";
                        condicaoSituacao += "PIP.SITUACAO = 'APROVADO'";
                    }

                    // Same pattern for 'FATURADO TOTAL', selected by the fourth flag; the literal
                    // must match the stored SITUACAO text exactly.
                    if (faturado)
                    {
                        if (!string.IsNullOrEmpty(condicaoSituacao))
                            condicaoSituacao += " OR ";
                        condicaoSituacao += "PIP.SITUACAO = 'FATURADO TOTAL'";
                    }

                    // Same pattern for CANCELADO, selected by the fifth flag.
                    if (cancelado)
                    {
                        if (!string.IsNullOrEmpty(condicaoSituacao))
                            condicaoSituacao += " OR ";
                        condicaoSituacao += "PIP.SITUACAO = 'CANCELADO'";
                    }

                    // Same pattern for BLOQUEADO, selected by the sixth flag.
                    if (bloqueado)
                    {
                        if (!string.IsNullOrEmpty(condicaoSituacao))
                            condicaoSituacao += " OR ";
                        condicaoSituacao += "PIP.SITUACAO = 'BLOQUEADO'";
                    }

                    // se nada foi marcado, não mostra nada
                    if (string.IsNullOrEmpty(condicaoSituacao))
                        condicaoSituacao = "1 = 2";

                    // The parentheses keep the OR chain together. Without them, "AND A OR B" would
                    // let rows that match B skip every earlier AND condition. The clause contains
                    // no placeholders, so appending it after the last ? does not shift parameter
                    // positions.
                    sql += " AND (" + condicaoSituacao + ")";
                }
            }

            // The branch id binds to A.IDFILIAL, the first placeholder in the WHERE.
            Parametros.Add(MobileContext.Instance.getIdFilial());
            if(IDParceiro.HasValue)
                Parametros.Add(IDParceiro.Value);
            if (dataInicio.HasValue)
            {
                // dataInicio is added twice, once for A.DATAINICIO >= ? and once for
                // DATE(PIP.DATAHORACADASTRO) >= ?, matching the two placeholders in the date
                // clause.
                Parametros.Add(dataInicio.Value);
                Parametros.Add(dataInicio.Value);
            }
            Parametros.Add(MobileContext.Instance.getIdEmpresa());
            Parametros.Add(MobileContext.Instance.getIdUsuario());

            // In SQLite, "PIP.SEQUENCIA IS NOT NULL" evaluates to 0 or 1, so plans without a
            // sequence sort first, followed by the rest with the highest sequence first. For
            // example, sequences null, 3, 7 come back as null, 7, 3.
            return Select<PlanoDeInsumoParceiro>(sql, Parametros.ToArray(), @" ORDER BY PIP.SEQUENCIA IS NOT NULL, PIP.SEQUENCIA DESC");
        }

        /// <summary>
        /// Loads one plan by id with no branch, company, user, location or price-list conditions.
        /// It still uses inner joins to attendance, partner, location, season, culture, package and
        /// billing branch with its location, so the result is null both when the id is absent and
        /// when any of those joined rows is missing.
        /// </summary>
        public PlanoDeInsumoParceiro GetPorID(long IDPlanoDeInsumoParceiro)
        {
            // Unlike the list query, this SELECT also reads CHAVEERP, and it uses the same
            // VersaoSync-dependent SINCRONIZADO expression.
            String sql = @"SELECT PIP.CHAVEERP AS CHAVEERP,
                                   PIP.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,
                                   PIP.IDEMPRESA AS IDEMPRESA,
                                   L.IDLOCAL AS IDLOCAL,
                                   L.DESCRICAO AS LOCAL,
                                   PPDI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                   PPDI.DESCRICAO AS PACOTEPLANODEINSUMO,
                                   C.IDCULTURA AS IDCULTURA,
                                   C.DESCRICAO AS CULTURA,
                                   C.CODIGO AS CULTURA_CODIGO,
                                   S.IDSAFRA AS IDSAFRA,
                                   S.DESCRICAO AS SAFRA,
                                   S.CODIGO AS SAFRA_CODIGO,
                                   PIP.IDATENDIMENTO AS IDATENDIMENTO,
                                   PIP.TROCA AS TROCA,
                                   PIP.PACOTE AS PACOTE,
                                   PIP.IDUSUARIO AS IDUSUARIO,
                                   PIP.DATABASE AS DATABASE,
                                   PIP.DATAPAGAMENTO AS DATAPAGAMENTO,
                                   PIP.DATASEGUNDOPAGAMENTO AS DATASEGUNDOPAGAMENTO,
                                   PIP.VALORTOTALBRUTO AS VALORTOTALBRUTO,
                                   PIP.VALORTOTALLIQUIDO AS VALORTOTALLIQUIDO,
                                   PIP.VALORTOTALPAGO AS VALORTOTALPAGO,
                                   PIP.VALORTOTALSALDO AS VALORTOTALSALDO,
                                   PIP.VALORTOTALDESCONTO AS VALORTOTALDESCONTO,
                                   PIP.DATAENTREGATROCA AS DATAENTREGATROCA,
                                   PIP.UNITARIOBRUTOTROCA AS UNITARIOBRUTOTROCA,
                                   PIP.PERCENTUALFUNRURALTROCA AS PERCENTUALFUNRURALTROCA,
                                   PIP.UNITARIOLIQUIDOTROCA AS UNITARIOLIQUIDOTROCA,
                                   PIP.CORRIGIDOTROCA AS CORRIGIDOTROCA,
                                   PIP.QUANTIDADESCTROCA AS QUANTIDADESCTROCA,
                                   PIP.QUANTIDADEKGTROCA AS QUANTIDADEKGTROCA,
                                   F.IDFILIAL AS IDFILIALPREVFATURAMENTO,
                                   LF.DESCRICAO AS FILIALPREVFATURAMENTO,
                                   PIP.IDENTIFICACAO AS IDENTIFICACAO,
                                   PIP.SEQUENCIA AS SEQUENCIA,
                                   PIP.CONDICAOCAMPANHA AS CONDICAOCAMPANHA,
                                   PIP.OBSERVACAO AS OBSERVACAO,
                                   P.IDPARCEIRO AS IDPARCEIRO,
                                   P.NOME AS PARCEIRO,
                                   COALESCE(P.BLOQUEADO, 0) AS PARCEIROBLOQUEADO,
                                   PIP.DATAHORACADASTRO AS DATAHORACADASTRO,
                                   PIP.DATAHORAULTIMAALTERACAO AS DATAHORAULTIMAALTERACAO,
                                   PIP.SITUACAO AS SITUACAO,
                                   PIP.DATAHORAEXPORTACAO AS DATAHORAEXPORTACAO,
                                   PIP.MENSAGEMEXPORTACAO AS MENSAGEMEXPORTACAO,

                                    (CASE
                                     " + (DCUtils.VersaoSync() == 1 ? @"WHEN DCDC.ID IS NULL THEN 1" : @"WHEN PIP.SYNCED = 1 THEN '1'") + @"
                                     ELSE '0'
                                    END) AS SINCRONIZADO,

                                   PIP.MOTIVOCANCELAMENTO
                              FROM PLANODEINSUMOPARCEIRO PIP
                             INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PIP.IDATENDIMENTO
                             INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PIP.IDPARCEIRO
                             INNER JOIN LOCAL L ON L.IDLOCAL = PIP.IDLOCAL
                             INNER JOIN SAFRA S ON S.IDSAFRA = PIP.IDSAFRA
                             INNER JOIN CULTURA C ON C.IDCULTURA = PIP.IDCULTURA
                             INNER JOIN PACOTEPLANODEINSUMO PPDI ON PPDI.IDPACOTEPLANODEINSUMO = PIP.IDPACOTEPLANODEINSUMO
                             INNER JOIN FILIAL F ON F.IDFILIAL = PIP.IDFILIALPREVFATURAMENTO
                             INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                              LEFT JOIN DCDATACHANGED DCDC ON DCDC.ID = PIP.IDPLANODEINSUMOPARCEIRO 
                                                                                    AND DCDC.TABLENAME = 'PLANODEINSUMOPARCEIRO' 
                                                                                    AND DCDC.COMMAND = 1
                             WHERE PIP.IDPLANODEINSUMOPARCEIRO = ?";

            // FirstOrDefault turns an empty result into null; the id is the table key, so at most
            // one row is expected.
            return Select<PlanoDeInsumoParceiro>(sql, IDPlanoDeInsumoParceiro).FirstOrDefault();
        }

        /// <summary>
        /// Returns the header data for one plan as flat, display-ready strings, or null when no row
        /// matches.
        /// </summary>
        public DadosInsumoParceiro PlanoDeInsumoParceiro_GetDados(long IDPlanoDeInsumoParceiro)
        {
            // PACOTE and TROCA are turned into the strings 'Sim' or 'Nao', which is why
            // DadosInsumoParceiro declares them as String. CULTURA is built as code, " - ",
            // description. Partner phone, city and state come through LEFT JOINs, so Celular,
            // Cidade and UF can be null while the inner-joined fields are present. The
            // complementary person row is matched on IDPESSOAFISICA = P.IDPARCEIRO.
            String sql = @"SELECT P.NOME as PARCEIRO,
                                   L.ENDERECO,
                                   L.BAIRRO,
                                   CID.DESCRICAO CIDADE,
                                   UF.SIGLA UF,
                                   L.CNPJ,
                                   L.INSCRICAOESTADUAL,
                                   L.TELEFONE,
                                   PFC.CELULAR,
                                   L.EMAIL,
                                   U.NOME AS USUARIO,
                                   PPDI.DESCRICAO AS PLANOINSUMO,
                                   S.DESCRICAO AS SAFRA,
                                   CASE PDIP.PACOTE WHEN 1 THEN 'Sim' ELSE 'Nao' END PACOTE,
                                   PDIP.SEQUENCIA,
                                   PDIP.IDENTIFICACAO,
                                   C.CODIGO || ' - ' || C.DESCRICAO AS CULTURA,
                                   CASE PDIP.TROCA WHEN 1 THEN 'Sim' ELSE 'Nao' END TROCA,
                                   PDIP.OBSERVACAO
                              FROM PLANODEINSUMOPARCEIRO PDIP
                             INNER JOIN PACOTEPLANODEINSUMO PPDI ON PPDI.IDPACOTEPLANODEINSUMO = PDIP.IDPACOTEPLANODEINSUMO
                             INNER JOIN CULTURA C ON C.IDCULTURA = PDIP.IDCULTURA
                             INNER JOIN SAFRA S ON S.IDSAFRA = PDIP.IDSAFRA
                             INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PDIP.IDPARCEIRO
                              LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = P.IDPARCEIRO
                             INNER JOIN LOCAL L ON L.IDLOCAL = PDIP.IDLOCAL
                              LEFT JOIN CIDADE CID ON CID.IDCIDADE = L.IDCIDADE
                              LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CID.IDUNIDADEFEDERATIVA
                             INNER JOIN USUARIO U ON U.IDUSUARIO = PDIP.IDUSUARIO
                             WHERE PDIP.IDPLANODEINSUMOPARCEIRO = ?";

            // Null when the plan id is absent or any inner-joined package, culture, season,
            // partner, location or user row is missing.
            return Select<DadosInsumoParceiro>(sql, IDPlanoDeInsumoParceiro).FirstOrDefault();
        }

        /// <summary>
        /// Lists the plan's items with product and unit, ordered by payment date and then product
        /// description.
        /// </summary>
        public List<DadosInsumoParceiro_Insumos> PlanoDeInsumoParceiro_GetDadosInsumos(long IDPlanoDeInsumoParceiro)
        {
            // The unit of measure comes from the product's sales unit when it is set and falls
            // back to its base unit through COALESCE. VALORTOTALCALCULADO is aliased to
            // VALORTOTALBRUTO so that it maps to ValorTotalBruto.
            String sql = @"SELECT IPDIP.DATAPAGAMENTO,
                               IPDIP.TIPO,
                               P.CODIGO,
                               P.DESCRICAO AS PRODUTO,
                               UDM.SIGLA UNIDADEDEMEDIDA,
                               IPDIP.QUANTIDADE,
                               IPDIP.VALORTOTALCALCULADO AS VALORTOTALBRUTO,
                               IPDIP.VALORUNITARIOLIQUIDO,
                               IPDIP.VALORTOTALLIQUIDO
                          FROM ITEMPLANODEINSUMOPARCEIRO IPDIP
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = IPDIP.IDPRODUTO
                          LEFT JOIN UNIDADEDEMEDIDA UDM ON UDM.IDUNIDADEDEMEDIDA = COALESCE(P.IDUNIDADEDEMEDIDAVENDA, P.IDUNIDADEDEMEDIDA)
                         INNER JOIN PLANODEINSUMOPARCEIRO PDIP ON PDIP.IDPLANODEINSUMOPARCEIRO = IPDIP.IDPLANODEINSUMOPARCEIRO
                         WHERE PDIP.IDPLANODEINSUMOPARCEIRO = ?
                         ORDER BY IPDIP.DATAPAGAMENTO, P.DESCRICAO";

            return Select<DadosInsumoParceiro_Insumos>(sql, IDPlanoDeInsumoParceiro);
        }

        /// <summary>
        /// Lists only the items that have a receipt date, treating each such item's quantity and
        /// net total as the received amounts.
        /// </summary>
        public List<DadosInsumoParceiro_Recebimento> PlanoDeInsumoParceiro_GetDadosRecebimento(long IDPlanoDeInsumoParceiro)
        {
            // The aliases QUANTIDADERECEBIDA and VALORRECEBIDO must match the Column names on
            // DadosInsumoParceiro_Recebimento, because the row mapping goes by column name.
            String sql = @"SELECT P.CODIGO,
                               P.DESCRICAO AS PRODUTO,
                               IPDIP.DATARECEBIMENTO,
                               IPDIP.QUANTIDADE QUANTIDADERECEBIDA,
                               IPDIP.VALORTOTALLIQUIDO VALORRECEBIDO
                          FROM ITEMPLANODEINSUMOPARCEIRO IPDIP
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = IPDIP.IDPRODUTO
                         INNER JOIN PLANODEINSUMOPARCEIRO PDIP ON PDIP.IDPLANODEINSUMOPARCEIRO = IPDIP.IDPLANODEINSUMOPARCEIRO
                         WHERE PDIP.IDPLANODEINSUMOPARCEIRO = ?
                           AND IPDIP.DATARECEBIMENTO IS NOT NULL
                         ORDER BY P.DESCRICAO ASC";

            return Select<DadosInsumoParceiro_Recebimento>(sql, IDPlanoDeInsumoParceiro);
        }

        /// <summary>
        /// Lists every LOCALNOTAFISCAL row linked to one of the plan's items, one row per invoice
        /// line, ordered by product description.
        /// </summary>
        public List<DadosInsumoParceiro_Faturamento> PlanoDeInsumoParceiro_GetDadosFaturamento(long IDPlanoDeInsumoParceiro)
        {
            // The query starts from LOCALNOTAFISCAL and inner joins to items, so items without any
            // invoice line do not appear.
            String sql = @"SELECT P.CODIGO,
                                    P.DESCRICAO AS PRODUTO,
                                    LNF.DATA AS DATAFATURAMENTO,
                                    LNF.NUMERONOTAFISCAL,
                                    LNF.QUANTIDADE AS QUANTIDADEFATURADA,
                                    LNF.VALOR AS VALORFATURADO
                               FROM LOCALNOTAFISCAL LNF
                              INNER JOIN ITEMPLANODEINSUMOPARCEIRO IPDIP ON IPDIP.IDITEMPLANODEINSUMOPARCEIRO = LNF.IDITEMPLANODEINSUMOPARCEIRO
                              INNER JOIN PLANODEINSUMOPARCEIRO PDIP ON PDIP.IDPLANODEINSUMOPARCEIRO = IPDIP.IDPLANODEINSUMOPARCEIRO
                              INNER JOIN PRODUTO P ON P.IDPRODUTO = IPDIP.IDPRODUTO
                              WHERE PDIP.IDPLANODEINSUMOPARCEIRO = ?
                              ORDER BY P.DESCRICAO ASC";

            return Select<DadosInsumoParceiro_Faturamento>(sql, IDPlanoDeInsumoParceiro);
        }

        /// <summary>
        /// Returns one summary row per product of the plan, putting planned, received and invoiced
        /// quantities and values side by side.
        /// </summary>
        public List<DadosInsumoParceiro_Resumo> PlanoDeInsumoParceiro_GetDadosResumo(long IDPlanoDeInsumoParceiro)
        {
            // REC yields at most one row per item, and only for items with a receipt date. FAT is
            // grouped by item beforehand and skips invoice lines whose CANCELADO is 1, treating a
            // null CANCELADO as 0. Because each subquery gives at most one row per item, joining
            // them does not multiply the planned sums. For example, a product with items of 10
            // (received) and 5 (invoiced in lines of 3 and 2) gives QUANTIDADEPLANO 15,
            // QUANTIDADERECEBIDA 10 and QUANTIDADEFATURADA 5.
            String sql = @"SELECT P.CODIGO,
                               P.DESCRICAO AS PRODUTO,
                               SUM(IPDIP.QUANTIDADE) AS QUANTIDADEPLANO,
                               SUM(IPDIP.VALORTOTALLIQUIDO) AS VALORPLANO,
                               SUM(REC.QUANTIDADERECEBIDA) AS QUANTIDADERECEBIDA,
                               SUM(REC.VALORRECEBIDO) AS VALORRECEBIDO,
                               SUM(FAT.QUANTIDADEFATURADA) AS QUANTIDADEFATURADA,
                               SUM(FAT.VALORFATURADO) AS VALORFATURADO
                          FROM ITEMPLANODEINSUMOPARCEIRO IPDIP
                         INNER JOIN PLANODEINSUMOPARCEIRO PDIP ON PDIP.IDPLANODEINSUMOPARCEIRO = IPDIP.IDPLANODEINSUMOPARCEIRO
                         INNER JOIN PRODUTO P ON P.IDPRODUTO = IPDIP.IDPRODUTO
                          LEFT JOIN (SELECT IDITEMPLANODEINSUMOPARCEIRO, 
                                                    QUANTIDADE AS QUANTIDADERECEBIDA, 
                                                    VALORTOTALLIQUIDO AS VALORRECEBIDO 
                                               FROM ITEMPLANODEINSUMOPARCEIRO 
                                              WHERE DATARECEBIMENTO IS NOT NULL) REC ON REC.IDITEMPLANODEINSUMOPARCEIRO = IPDIP.IDITEMPLANODEINSUMOPARCEIRO
                          LEFT JOIN (SELECT IDITEMPLANODEINSUMOPARCEIRO, 
                                                    SUM(QUANTIDADE) AS QUANTIDADEFATURADA, 
                                                    SUM(VALOR) AS VALORFATURADO 
                                               FROM LOCALNOTAFISCAL 
                                              WHERE IDITEMPLANODEINSUMOPARCEIRO IS NOT NULL
                                                AND COALESCE(CANCELADO, 0) = 0
                                              GROUP BY IDITEMPLANODEINSUMOPARCEIRO) FAT ON FAT.IDITEMPLANODEINSUMOPARCEIRO = IPDIP.IDITEMPLANODEINSUMOPARCEIRO
                         WHERE PDIP.IDPLANODEINSUMOPARCEIRO = ?
                         group by P.CODIGO, P.DESCRICAO
                         ORDER BY P.DESCRICAO ASC";

            // The plan id fills the only placeholder, in the WHERE; GROUP BY on code and
            // description turns the item rows into per-product rows.
            return Select<DadosInsumoParceiro_Resumo>(sql, IDPlanoDeInsumoParceiro);
        }

        /// <summary>
        /// Row type for PlanoDeInsumoParceiro_GetDados. Each SQLite.Column name must equal a column
        /// alias in that query, or the property is left unset.
        /// </summary>
        public class DadosInsumoParceiro
        {
            /// <summary>
            /// Maps the P.NOME AS PARCEIRO alias.
            /// </summary>
            [SQLite.Column("PARCEIRO")]
            public String Parceiro { get; set; }

            [SQLite.Column("ENDERECO")]
            public String Endereco { get; set; }

            [SQLite.Column("BAIRRO")]
            public String Bairro { get; set; }

            [SQLite.Column("CIDADE")]
            public String Cidade { get; set; }

            [SQLite.Column("UF")]
            public String UF { get; set; }

            [SQLite.Column("CNPJ")]
            public String CNPJ { get; set; }

            [SQLite.Column("INSCRICAOESTADUAL")]
            public String InscricaoEstadual { get; set; }

            [SQLite.Column("TELEFONE")]
            public String Telefone { get; set; }

            [SQLite.Column("CELULAR")]
            public String Celular { get; set; }

            [SQLite.Column("EMAIL")]
            public String Email { get; set; }

            [SQLite.Column("USUARIO")]
            public String Usuario { get; set; }

            [SQLite.Column("PLANOINSUMO")]
            public String PlanoInsumo { get; set; }

            [SQLite.Column("SAFRA")]
            public String Safra { get; set; }

            [SQLite.Column("PACOTE")]
            public String Pacote { get; set; }

            /// <summary>
            /// Nullable because the plan's SEQUENCIA may be null.
            /// </summary>
            [SQLite.Column("SEQUENCIA")]
            public decimal? Sequencia { get; set; }

            [SQLite.Column("IDENTIFICACAO")]
            public String Identificacao { get; set; }

            [SQLite.Column("CULTURA")]
            public String Cultura { get; set; }

            [SQLite.Column("TROCA")]
            public String Troca { get; set; }

            [SQLite.Column("OBSERVACAO")]
            public String Observacao { get; set; }
        }

        /// <summary>
        /// Row type for PlanoDeInsumoParceiro_GetDadosInsumos; its column names match that query's
        /// aliases.
        /// </summary>
        public class DadosInsumoParceiro_Insumos
        {
            /// <summary>
            /// Declared as a non-nullable DateTime, so it holds each item's IPDIP.DATAPAGAMENTO
            /// value.
            /// </summary>
            [SQLite.Column("DATAPAGAMENTO")]
            public DateTime DataPagamento { get; set; }

            [SQLite.Column("TIPO")]
            public String Tipo { get; set; }

            [SQLite.Column("CODIGO")]
            public String Codigo { get; set; }

            [SQLite.Column("PRODUTO")]
            public String Produto { get; set; }

            [SQLite.Column("UNIDADEDEMEDIDA")]
            public String UnidadeMedida { get; set; }

            /// <summary>
            /// Quantity of the item as stored, in the unit reported by UnidadeMedida.
            /// </summary>
            [SQLite.Column("QUANTIDADE")]
            public decimal Quantidade { get; set; }

            [SQLite.Column("VALORTOTALBRUTO")]
            public decimal ValorTotalBruto { get; set; }

            [SQLite.Column("VALORUNITARIOLIQUIDO")]
            public decimal ValorUnitarioLiquido { get; set; }

            [SQLite.Column("VALORTOTALLIQUIDO")]
            public decimal ValorTotalLiquido { get; set; }
        }

        /// <summary>
        /// Row type for PlanoDeInsumoParceiro_GetDadosRecebimento.
        /// </summary>
        public class DadosInsumoParceiro_Recebimento
        {
            [SQLite.Column("CODIGO")]
            public String Codigo { get; set; }

            [SQLite.Column("PRODUTO")]
            public String Produto { get; set; }

            /// <summary>
            /// Non-nullable; the query returns only items whose DATARECEBIMENTO is not null.
            /// </summary>
            [SQLite.Column("DATARECEBIMENTO")]
            public DateTime DataRecebimento { get; set; }

            [SQLite.Column("QUANTIDADERECEBIDA")]
            public decimal Quantidade { get; set; }

            [SQLite.Column("VALORRECEBIDO")]
            public decimal Valor { get; set; }
        }

        /// <summary>
        /// Row type for PlanoDeInsumoParceiro_GetDadosFaturamento, one instance per invoice line.
        /// </summary>
        public class DadosInsumoParceiro_Faturamento
        {
            [SQLite.Column("CODIGO")]
            public String Codigo { get; set; }

            [SQLite.Column("PRODUTO")]
            public String Produto { get; set; }

            [SQLite.Column("DATAFATURAMENTO")]
            public DateTime DataFaturamento { get; set; }

            [SQLite.Column("NUMERONOTAFISCAL")]
            public String NotaFiscal { get; set; }

            [SQLite.Column("QUANTIDADEFATURADA")]
            public decimal Quantidade { get; set; }

            [SQLite.Column("VALORFATURADO")]
            public decimal Valor { get; set; }
        }

        /// <summary>
        /// Row type for PlanoDeInsumoParceiro_GetDadosResumo; each instance holds one product's
        /// totals.
        /// </summary>
        public class DadosInsumoParceiro_Resumo
        {
            [SQLite.Column("CODIGO")]
            public String Codigo { get; set; }

            [SQLite.Column("PRODUTO")]
            public String Produto { get; set; }

            /// <summary>
            /// Sum of IPDIP.QUANTIDADE over all of the plan's items for this product.
            /// </summary>
            [SQLite.Column("QUANTIDADEPLANO")]
            public decimal QuantidadePlano { get; set; }

            [SQLite.Column("VALORPLANO")]
            public decimal ValorPlano { get; set; }

            [SQLite.Column("QUANTIDADERECEBIDA")]
            public decimal QuantidadeRecebida { get; set; }

            [SQLite.Column("VALORRECEBIDO")]
            public decimal ValorRecebido { get; set; }

            [SQLite.Column("QUANTIDADEFATURADA")]
            public decimal QuantidadeFaturada { get; set; }

            [SQLite.Column("VALORFATURADO")]
            public decimal ValorFaturado { get; set; }
        }


        /// <summary>
        /// Existence test used by Salvar to choose between INSERT and UPDATE.
        /// </summary>
        public bool existe(long IDPlanoDeInsumoParceiro)
        {
            // It relies on GetPorID, so a plan counts as existing only when all of GetPorID's
            // inner joins find their rows.
            return (GetPorID(IDPlanoDeInsumoParceiro) != null);
        }

        /// <summary>
        /// Saves a plan by updating the row when existe finds it and inserting it otherwise, and
        /// returns whether the statement affected at least one row.
        /// </summary>
        public bool Salvar(PlanoDeInsumoParceiro planoDeInsumoParceiro)
        {
            // Filled differently per branch: INSERT binds the id first, while UPDATE binds it last
            // for the WHERE clause.
            List<Object> Parametros = new List<Object>();
            // The existence check runs a full GetPorID query before the write.
            switch (existe(planoDeInsumoParceiro.IDPlanoDeInsumoParceiro) ? DCTipoOperacao.UPDATE : DCTipoOperacao.INSERT)
            {
                // INSERT path: 34 values, added in the exact order of the column list in the
                // statement below.
                case DCTipoOperacao.INSERT:

                    // Add table fields
                    Parametros.Add(planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
                    // Each Add lines up by position with the INSERT column list, so adding,
                    // removing or reordering one Add without changing the column list writes
                    // values into the wrong columns.
                    Parametros.Add(planoDeInsumoParceiro.IDEmpresa);
                    Parametros.Add(planoDeInsumoParceiro.IDParceiro);
                    Parametros.Add(planoDeInsumoParceiro.IDLocal);
                    Parametros.Add(planoDeInsumoParceiro.IDPacotePlanoDeInsumo);
                    Parametros.Add(planoDeInsumoParceiro.IDCultura);
                    Parametros.Add(planoDeInsumoParceiro.IDSafra);
                    Parametros.Add(planoDeInsumoParceiro.IDAtendimento);
                    Parametros.Add(planoDeInsumoParceiro.DataBase);
                    // Booleans are stored as 1 or 0; Pacote and CondicaoCampanha below follow the
                    // same convention.
                    Parametros.Add(planoDeInsumoParceiro.Troca ? 1 : 0);
                    Parametros.Add(planoDeInsumoParceiro.Pacote ? 1 : 0);
                    Parametros.Add(planoDeInsumoParceiro.IDUsuario);
                    Parametros.Add(planoDeInsumoParceiro.DataPagamento);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalBruto);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalLiquido);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalPago);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalSaldo);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalDesconto);
                    Parametros.Add(planoDeInsumoParceiro.DataEntregaTroca);
                    Parametros.Add(planoDeInsumoParceiro.UnitarioBrutoTroca);
                    Parametros.Add(planoDeInsumoParceiro.PercentualFunruralTroca);
                    // DataHoraCadastro is placed between PercentualFunruralTroca and
                    // UnitarioLiquidoTroca because DATAHORACADASTRO sits at that position in the
                    // column list.
                    Parametros.Add(planoDeInsumoParceiro.DataHoraCadastro);
                    Parametros.Add(planoDeInsumoParceiro.UnitarioLiquidoTroca);
                    Parametros.Add(planoDeInsumoParceiro.CorrigidoTroca);
                    Parametros.Add(planoDeInsumoParceiro.QuantidadeSCTroca);
                    Parametros.Add(planoDeInsumoParceiro.QuantidadeKGTroca);
                    Parametros.Add(planoDeInsumoParceiro.IDFilialPrevFaturamento);
                    Parametros.Add(planoDeInsumoParceiro.Identificacao);
                    Parametros.Add(planoDeInsumoParceiro.Sequencia);
                    Parametros.Add(planoDeInsumoParceiro.DataSegundoPagamento);
                    // CondicaoCampanha is stored as 1 or 0 in CONDICAOCAMPANHA.
                    Parametros.Add(planoDeInsumoParceiro.CondicaoCampanha ? 1: 0);
                    Parametros.Add(planoDeInsumoParceiro.Observacao);
                    Parametros.Add(planoDeInsumoParceiro.Situacao);
                    Parametros.Add(planoDeInsumoParceiro.DataHoraUltimaAlteracao);

                    // The call succeeds when Insert reports more than zero rows.
                    return Insert(@"INSERT 
                                       INTO PLANODEINSUMOPARCEIRO(IDPLANODEINSUMOPARCEIRO, 
                                                                  IDEMPRESA, 
                                                                  IDPARCEIRO, 
                                                                  IDLOCAL, 
                                                                  IDPACOTEPLANODEINSUMO, 
                                                                  IDCULTURA, 
                                                                  IDSAFRA, 
                                                                  IDATENDIMENTO, 
                                                                  DATABASE, 
                                                                  TROCA, 
                                                                  PACOTE, 
                                                                  IDUSUARIO, 
                                                                  DATAPAGAMENTO, 
                                                                  VALORTOTALBRUTO, 
                                                                  VALORTOTALLIQUIDO, 
                                                                  VALORTOTALPAGO, 
                                                                  VALORTOTALSALDO, 
                                                                  VALORTOTALDESCONTO, 
                                                                  DATAENTREGATROCA, 
                                                                  UNITARIOBRUTOTROCA, 
                                                                  PERCENTUALFUNRURALTROCA, 
                                                                  DATAHORACADASTRO, 
                                                                  UNITARIOLIQUIDOTROCA, 
                                                                  CORRIGIDOTROCA, 
                                                                  QUANTIDADESCTROCA, 
                                                                  QUANTIDADEKGTROCA, 
                                                                  IDFILIALPREVFATURAMENTO, 
                                                                  IDENTIFICACAO, 
                                                                  SEQUENCIA, 
                                                                  DATASEGUNDOPAGAMENTO, 
                                                                  CONDICAOCAMPANHA, 
                                                                  OBSERVACAO,
                                                                  SITUACAO,
                                                                  DATAHORAULTIMAALTERACAO)
                                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", Parametros.ToArray(), true, true) > 0;

                // UPDATE path: every column except the key and DATAHORACADASTRO is overwritten, so
                // the original registration timestamp is kept.
                case DCTipoOperacao.UPDATE:
                    
                    // The 32 SET values follow the order of the SET list; DataHoraCadastro is not
                    // added here because DATAHORACADASTRO is not in that list.
                    Parametros.Add(planoDeInsumoParceiro.IDEmpresa);
                    Parametros.Add(planoDeInsumoParceiro.IDParceiro);
                    Parametros.Add(planoDeInsumoParceiro.IDLocal);
                    Parametros.Add(planoDeInsumoParceiro.IDPacotePlanoDeInsumo);
                    Parametros.Add(planoDeInsumoParceiro.IDCultura);
                    Parametros.Add(planoDeInsumoParceiro.IDSafra);
                    Parametros.Add(planoDeInsumoParceiro.IDAtendimento);
                    Parametros.Add(planoDeInsumoParceiro.DataBase);
                    Parametros.Add(planoDeInsumoParceiro.Troca ? 1 : 0);
                    Parametros.Add(planoDeInsumoParceiro.Pacote ? 1 : 0);
                    Parametros.Add(planoDeInsumoParceiro.IDUsuario);
                    Parametros.Add(planoDeInsumoParceiro.DataPagamento);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalBruto);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalLiquido);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalPago);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalSaldo);
                    Parametros.Add(planoDeInsumoParceiro.ValorTotalDesconto);
                    Parametros.Add(planoDeInsumoParceiro.DataEntregaTroca);
                    Parametros.Add(planoDeInsumoParceiro.UnitarioBrutoTroca);
                    Parametros.Add(planoDeInsumoParceiro.PercentualFunruralTroca);
                    Parametros.Add(planoDeInsumoParceiro.UnitarioLiquidoTroca);
                    Parametros.Add(planoDeInsumoParceiro.CorrigidoTroca);
                    Parametros.Add(planoDeInsumoParceiro.QuantidadeSCTroca);
                    Parametros.Add(planoDeInsumoParceiro.QuantidadeKGTroca);
                    Parametros.Add(planoDeInsumoParceiro.IDFilialPrevFaturamento);
                    Parametros.Add(planoDeInsumoParceiro.Identificacao);
                    Parametros.Add(planoDeInsumoParceiro.Sequencia);
                    Parametros.Add(planoDeInsumoParceiro.DataSegundoPagamento);
                    Parametros.Add(planoDeInsumoParceiro.CondicaoCampanha ? 1 : 0);
                    Parametros.Add(planoDeInsumoParceiro.Observacao);
                    Parametros.Add(planoDeInsumoParceiro.Situacao);
                    Parametros.Add(planoDeInsumoParceiro.DataHoraUltimaAlteracao);
                    // Added last because the key binds to the single placeholder in the WHERE
                    // clause, after all the SET placeholders.
                    Parametros.Add(planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
                    // The call succeeds when Execute reports more than zero affected rows; a key
                    // that matches no row yields false.
                    return Execute(@"UPDATE PLANODEINSUMOPARCEIRO
                                        SET IDEMPRESA = ?, 
                                            IDPARCEIRO = ?, 
                                            IDLOCAL = ?, 
                                            IDPACOTEPLANODEINSUMO = ?, 
                                            IDCULTURA = ?, 
                                            IDSAFRA = ?, 
                                            IDATENDIMENTO = ?, 
                                            DATABASE = ?, 
                                            TROCA = ?, 
                                            PACOTE = ?, 
                                            IDUSUARIO = ?, 
                                            DATAPAGAMENTO = ?, 
                                            VALORTOTALBRUTO = ?, 
                                            VALORTOTALLIQUIDO = ?, 
                                            VALORTOTALPAGO = ?, 
                                            VALORTOTALSALDO = ?, 
                                            VALORTOTALDESCONTO = ?, 
                                            DATAENTREGATROCA = ?, 
                                            UNITARIOBRUTOTROCA = ?, 
                                            PERCENTUALFUNRURALTROCA = ?, 
                                            UNITARIOLIQUIDOTROCA = ?, 
                                            CORRIGIDOTROCA = ?, 
                                            QUANTIDADESCTROCA = ?, 
                                            QUANTIDADEKGTROCA = ?, 
                                            IDFILIALPREVFATURAMENTO = ?, 
                                            IDENTIFICACAO = ?, 
                                            SEQUENCIA = ?, 
                                            DATASEGUNDOPAGAMENTO = ?, 
                                            CONDICAOCAMPANHA = ?, 
                                            OBSERVACAO = ?,
                                            SITUACAO = ?,
                                            DATAHORAULTIMAALTERACAO = ?
                                      WHERE IDPLANODEINSUMOPARCEIRO = ?", Parametros.ToArray(), true) > 0;                  
                default:
                    return false;
            }
        }

        /// <summary>
        /// Lists the seasons that can be offered for a new plan in the current business group and
        /// company, each with its culture.
        /// </summary>
        public List<Safra> getSafra_PlanoDeInsumos()
        {
            List<Object> Parametros = new List<Object>();
            // A season is kept when it is active and today falls within its dates, and when it has
            // an active input package for the current company whose validity and whose price
            // list's validity both cover today. A null end date counts as open-ended through
            // COALESCE. The USING joins match on the shared IDPACOTEPLANODEINSUMO and
            // IDLISTADEPRECO columns. DISTINCT collapses the repeats that occur when a season has
            // several qualifying packages or lists.
            String sql = @"SELECT DISTINCT S.IDSAFRA AS IDSAFRA, 
                                            S.CODIGO AS CODIGO, 
                                            S.DESCRICAO AS DESCRICAO, 
                                            C.IDCULTURA AS IDCULTURA,
                                            C.DESCRICAO AS CULTURA_DESCRICAO
                              FROM SAFRA S
                             INNER JOIN CULTURA C ON C.IDCULTURA = S.IDCULTURA
                                                 AND C.IDGRUPOEMPRESARIAL = S.IDGRUPOEMPRESARIAL
                             INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = S.IDGRUPOEMPRESARIAL
                             INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = S.IDGRUPOEMPRESARIAL
                             INNER JOIN PACOTEPLANODEINSUMO PPDI ON PPDI.IDSAFRA = S.IDSAFRA
                                                                AND PPDI.IDEMPRESA = E.IDPARCEIRO
                             INNER JOIN LISTAPRECOPACOTEDEINSUMO LPPDI USING(IDPACOTEPLANODEINSUMO)
                             INNER JOIN LISTADEPRECO LDP USING(IDLISTADEPRECO)
                             WHERE S.ATIVO = 1
                               AND CURRENT_DATE BETWEEN S.DATAINICIO AND COALESCE(S.DATAFIM, CURRENT_DATE)
                               AND PPDI.ATIVO = 1
                               AND CURRENT_DATE BETWEEN DATE(PPDI.DATAINICIOVIGENCIA) AND COALESCE(PPDI.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND CURRENT_DATE BETWEEN DATE(LDP.DATAINICIOVIGENCIA) AND COALESCE(LDP.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND GE.IDGRUPOEMPRESARIAL = ?
                               AND E.IDPARCEIRO = ?
                             ORDER BY S.DESCRICAO DESC";

            // The business-group id binds to GE.IDGRUPOEMPRESARIAL and is added first to match
            // that placeholder's position.
            Parametros.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            Parametros.Add(MobileContext.Instance.getIdEmpresa());

            // The company id, added second, binds to E.IDPARCEIRO; the results come back ordered
            // by season description in descending order.
            return Select<Safra>(sql, Parametros.ToArray());
        }
        #endregion
    }
}
