/*
 * Reads the data for an opportunity's detail view: its main record, competitor offers, products,
 * used machines, and the planned and executed timelines. Each public method opens its own query
 * object on the DAO's transaction, binds the opportunity or agenda id as a named parameter, and
 * maps the rows into container or entity types. The two timeline methods run one SQL query for the
 * list of events, then make more queries for each row, calling GetAtividadesAsync,
 * GetIconServicosAgendaAsync or GetServicoObservacaoAsync depending on the row's operation code.
 * Those codes are written into the SQL as integer literals from
 * TipoOporacaoOportunidadeTimeLineEnum, so the switch statements can recognize the rows after
 * mapping.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container.VisualizarOportunidade;
using CRM.Entidades.entidades;
using static CRM.Entidades.entidades.ItemDCTimeLine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Read-only data access for the opportunity detail screen, built on AbstractDAO so every query
    /// shares the transaction and controller given at construction.
    /// </summary>
    public class VisualizarOportunidadeDAO : AbstractDAO<ContainerVisualizarOportunidade>
    {

        /// <summary>
        /// Both arguments are optional and are passed straight to the base class; the TransactionDB
        /// stored there is the one every query below is opened on.
        /// </summary>
        public VisualizarOportunidadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Returns one flat row holding the partner, location, responsible user, thermometer and
        /// contact data of a single opportunity, or whatever OpenFirstOrDefaultAsync gives when no
        /// row matches.
        /// </summary>
        public async Task<ContainerDadosPrincipais> GetDadosPrincipaisAsync(long Idoportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The inner joins to USUARIO, PARCEIRO and LOCAL mean an opportunity missing any
                // of these links returns no row. CPF/CNPJ uses the individual's CPF when a
                // PESSOAFISICA row exists and the company's CGC otherwise. Probability is the raw
                // percentage as text when there is no thermometer; otherwise it is a range, e.g.
                // INICIO 40 and TERMINO 60 give "De 40% a 60%". Contact phone, mobile and e-mail
                // fall back to their secondary columns when the primary is null.
                oSQL.SQL = @"SELECT  O.IDPARCEIRO AS IDPARCEIRO,
                                P.NOME AS NOMEPARCEIRO,
                                P.IMAGEM AS IMAGEMPARCEIRO,
                                P.ATIVO AS SITUACAOPARCEIRO,
                                P.BLOQUEADO AS BLOQUEADOPARCEIRO,
                                P.CLIENTENAOCLIENTE AS CLIENTEPARCEIRO,
                                P.TIPOPESSOA AS TIPOPESSOAPARCEIRO,
                                P.DATACADASTRO AS DATACADASTROPARCEIRO,
                                P.DATAULTIMAATUALIZACAO AS ULTIMAATUALIZACAOPARCEIRO,
                                L.DESCRICAO ||' - '|| L.ENDERECO AS LOCAL,
                                CASE
                                    WHEN PF.IDPESSOAFISICA IS NULL THEN PJ.CGC
                                     ELSE PF.CPF
                                END AS CPFCNPJPARCEIRO,
                                PF.FONETRABALHO AS  TELEFONECELULARPARCEIRO,
                                P.EMAIL AS EMAILPARCEIRO,
                                O.DESCRICAO AS DESCRICAOOPORTUNIDADE,
                                O.DATAHORA AS DATACRIACAOOPORTUNIDADE,
                                O.IDUSUARIO AS IDRESPONSAVELOPORTUNIADE,
                                U.NOME AS NOMERESPONSAVELOPORTUNIDADE,
                                O.VALOR AS VALOROPORTUNIDADE,
                                O.MOEDA AS IDMOEDA,
                                O.CAMBIO AS CAMBIO,
                                O.SITUACAO AS SITUACAOOPORTUNIDADE,
                                T.DESCRICAO AS TERMOMETROOPORTUNIDADE,
                                CASE
                                    WHEN T.DESCRICAO IS NULL THEN  CAST(O.PERC_PROBABILIDADE_FECHAMENTO as text)
                                    ELSE
                                CAST('De '|| PROB.INICIO ||'% a '|| PROB.TERMINO || '%' as text)
                                END AS PROBFECHAMENTOOPORTUNIDADE,
                                O.TIPODEMAQUINA AS  TIPODEMAQUINAOPORTUNIDADE,
                                O.VENDADIRETAFABRICA AS VENDADIRETADEFABRICAOPORTUNIDADE,
                                O.DATAFECHAMENTOESPERADA AS DATAFECHAMENTOESPERADAOPOROTUNIDADE,
                                O.DATAPREVISAODEFATURAMENTO AS DATAPREVISAOFATURAMENTOOPORTUNIDADE,
                                O.IDCONTATO AS IDCONTATO,
                                C.NOME AS  NOMECONTATO,
                                GI.DESCRICAO AS GRAUINFLUENCIACONTATO,
                                CASE 
                                WHEN C.TELEFONE IS NULL THEN C.TELEFONE2
                                ELSE C.TELEFONE
                                END AS TELEFONECONTATO,
                                CASE 
                                WHEN C.CELULAR IS NULL THEN C.CELULAR2
                                ELSE C.CELULAR
                                END AS CELULARCONTATO,
                                CASE
                                WHEN C.EMAIL IS NULL THEN C.EMAIL2
                                ELSE C.EMAIL
                                END AS  EMAILCONTATO
                                FROM OPORTUNIDADE O
                                INNER JOIN USUARIO U ON U.IDUSUARIO = O.IDUSUARIO
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = O.IDPARCEIRO
                                INNER JOIN LOCAL L ON L.IDLOCAL = O.IDLOCAL
                                LEFT JOIN OPORTUNIDADETERMOMETRO T ON T.IDOPORTUNIDADETERMOMETRO = O.IDOPORTUNIDADETERMOMETRO
                                LEFT JOIN OPORTUNIDADEPROBABILIDADEDEFECHAMENTO PROB ON T.IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO = PROB.IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO
                                LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                                LEFT JOIN CONTATO C ON C.IDCONTATO = O.IDCONTATO
                                LEFT JOIN GRAUDEINFLUENCIA GI ON GI.IDGRAUDEINFLUENCIA = C.IDGRAUDEINFLUENCIA
                                WHERE O.IDOPORTUNIDADE = @IDOPORTUNIDADE";
                oSQL.ParamByName["IDOPORTUNIDADE"] = Idoportunidade;

                // Only the first row is mapped, because the id filter targets a single
                // opportunity.
                return await oSQL.OpenFirstOrDefaultAsync<ContainerDadosPrincipais>();
            }
        }

        /// <summary>
        /// Lists competitor offers recorded against the opportunity's products, one row per
        /// OPORTUNIDADE_CONCORRENTE entry.
        /// </summary>
        public async Task<List<ContainerDadosProdutosConcorrente>> GetListContainerDadosProdutosConcorrentesAsync(long IdOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The opportunity filter goes through OPORTUNIDADE_PRODUTO, so offers tied to a
                // product line of another opportunity are excluded. A competitor entry without a
                // product still appears, with 'N/D' as its product description because of the left
                // join and COALESCE.
                oSQL.SQL = @" SELECT 
                              OP.IDOPORTUNIDADE_PRODUTO AS IDOPORTUNIDADEPRODUTO,
                              OC.IDEMPRESACONCORRENTE AS IDCONCORRENTE,
                              EC.DESCRICAO AS DESCRICAOCONCORRENTE,
                              COALESCE(P.DESCRICAO,'N/D') AS PRODUTODESCRICAO,
                              OC.VALORUNITARIO AS VALORUNITARIO,
                              OC.OBSERVACAO AS OBSERVACAO
                              FROM OPORTUNIDADE_CONCORRENTE OC
      		                        INNER JOIN OPORTUNIDADE_PRODUTO OP ON OP.IDOPORTUNIDADE_PRODUTO = OC.IDOPORTUNIDADE_PRODUTO
      		                        INNER JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = OC.IDEMPRESACONCORRENTE
      		                        LEFT JOIN PRODUTO P ON P.IDPRODUTO = OC.IDPRODUTO
      		                        WHERE  OP.IDOPORTUNIDADE = @IDOPORTUNIDADE";
                oSQL.ParamByName["IDOPORTUNIDADE"] = IdOportunidade;

                return await oSQL.OpenAsync<ContainerDadosProdutosConcorrente>();

            }
        }

        /// <summary>
        /// Lists the product lines of the opportunity with unit of measure and equipment
        /// application.
        /// </summary>
        public async Task<List<ContainerDadosProdutosProduto>> GetListContainerDadosProdutosProdutoAsync(long IdOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The left joins to the application tables add one row per application linked to a
                // product line, so a line with two applications appears twice and a line with none
                // gets a null APLICACAODEEQUIPAMENTO. A product without a unit of measure is
                // dropped by the inner join.
                oSQL.SQL = @" SELECT 
                                OP.IDOPORTUNIDADE_PRODUTO AS IDOPORTUNIDADEPRODUTO,
                                OP.IDPRODUTO AS IDPRODUTO,
		                        P.DESCRICAO AS DESCRICAO,
		                        OP.QUANTIDADE AS QUANTIDADE,
		                        AE.DESCRICAO AS APLICACAODEEQUIPAMENTO,
                                UM.SIGLA AS UNIDADEMEDIDA,
		                        OP.VALOR AS VALORUNITARIO
	                        FROM OPORTUNIDADE_PRODUTO OP
	                        INNER JOIN PRODUTO P ON P.IDPRODUTO = OP.IDPRODUTO
                            INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
	                        LEFT JOIN OPORTUNIDADE_PRODUTO_APLICACAOEQUIPAMENTO OPA ON OPA.IDOPORTUNIDADE_PRODUTO = OP.IDOPORTUNIDADE_PRODUTO
	                        LEFT JOIN APLICACAOEQUIPAMENTO AE ON AE.IDAPLICACAOEQUIPAMENTO = OPA.IDAPLICACAOEQUIPAMENTO
	                        WHERE IDOPORTUNIDADE = @IDOPORTUNIDADE";
                oSQL.ParamByName["IDOPORTUNIDADE"] = IdOportunidade;

                return await oSQL.OpenAsync<ContainerDadosProdutosProduto>();

            }
        }

        /// <summary>
        /// Lists the used machines attached to the opportunity with year, power, hour meter,
        /// chassis, location and value.
        /// </summary>
        public async Task<List<ContainerDadosMaquinaUsadaMaquina>> GetListContainerDadosMaquinasUsadaMaquinaAsync(long IdOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // All joins are inner: a machine appears once for each PARCEIROMAQUINA link it
                // has, and a machine with no partner link or location is left out.
                oSQL.SQL = @" SELECT                               
                                    OM.IDOPORTUNIDADEMAQUINA AS IDOPORTUNIDADEMAQUINA,
                                    P.IDPRODUTO,
                                    P.DESCRICAO,
                                    M.ANO AS ANO,
                                    M.POTENCIA AS POTENCIA,
                                    M.HORIMETRO AS HORIMETRO,
                                    M.CHASSI AS CHASSI,
                                    L.DESCRICAO || ' - ' || L.ENDERECO AS LOCAL,
                                    M.VALOR AS VALOR
                                    FROM OPORTUNIDADE_MAQUINA OM
                                    INNER JOIN MAQUINA M ON M.IDMAQUINA = OM.IDMAQUINA
                              		INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
                              		INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
                              		INNER JOIN LOCAL L ON L.IDLOCAL = PM.IDLOCAL
                              		WHERE OM.IDOPORTUNIDADE = @IDOPORTUNIDADE";
                oSQL.ParamByName["IDOPORTUNIDADE"] = IdOportunidade;

                return await oSQL.OpenAsync<ContainerDadosMaquinaUsadaMaquina>();

            }
        }

        /// <summary>
        /// Returns the icon and title of the services on an agenda; the realizado flag chooses
        /// between planned and performed services.
        /// </summary>
        public async Task<List<IconeClass>> GetIconServicosAgendaAsync(long idAgenda, bool realizado)
        {
            List<IconeClass> icones;

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // For an agenda not yet carried out, every service scheduled on it is listed.
                if (realizado == false)
                {
                    oSQL.SQL = @"SELECT ICONE, 
                                        DESCRICAO AS TITULO
                                   FROM AGENDASERVICO
                                   INNER JOIN SERVICO USING(IDSERVICO)
                                   WHERE IDAGENDA = @IDAGENDA";

                }
                else
                {
                    // For a performed agenda, a scheduled service is kept only if the attendance
                    // linked to that agenda recorded the same service. For example, an agenda with
                    // services 1, 2 and 3 whose attendance registered 1 and 3 returns only 1 and
                    // 3. An agenda linked to several attendances can yield a service once per
                    // matching attendance.
                    oSQL.SQL = @"SELECT S.ICONE, 
                                        S.DESCRICAO  AS TITULO
                                   FROM AGENDASERVICO AGS
                                  INNER JOIN AGENDAATENDIMENTO AGT ON AGT.IDAGENDA = AGS.IDAGENDA
                                  INNER JOIN ATENDIMENTO ATE ON ATE.IDATENDIMENTO = AGT.IDATENDIMENTO
                                  INNER JOIN SERVICOATENDIMENTO SA ON SA.IDATENDIMENTO = ATE.IDATENDIMENTO 
                                                                  AND SA.IDSERVICO = AGS.IDSERVICO
                                  INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO
                                  WHERE AGS.IDAGENDA = @IDAGENDA";

                }

                oSQL.ParamByName["IDAGENDA"] = idAgenda;

                icones = await oSQL.OpenAsync<IconeClass>();
            }

            return icones;

        }

        /// <summary>
        /// Método utilizado para recuperar os eventos da linha de tempo planejada, para utilização na visão de detalhe da oportunidade;
        /// </summary>
        public async Task<List<ItemDcTimeLineOportunidade>> GetLinhaDoTempoPlanejadoAsync(long IDOportunidade)
        {
            // Planned timeline: open agendas of the opportunity, each later enriched with its
            // service icons.
            var listLinhaDoTempo = new List<ItemDcTimeLineOportunidade>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                // Only agendas that are neither done (REALIZADA = 0) nor cancelled (CANCELADA = 0)
                // are read, and every row carries the AGENDA_SERVICO code. DATAHORA is the
                // scheduled date when no attendance is linked and the attendance's registration
                // date otherwise, and the rows are sorted on that value. VALORANTERIOR is an empty
                // string to fill the timeline item's shape.
                oSQL.SQL = $@"SELECT AA.IDAGENDAATENDIMENTO AS IDORIGEM,
                                     CASE 
                                       WHEN COALESCE(IDAGENDAATENDIMENTO, 0) = 0 THEN A.DATAHORAAGENDAMENTO
                                       ELSE AT.DATACADASTRO
                                     END AS DATAHORA,
                                     A.IDUSUARIO,
                                     {(int)TipoOporacaoOportunidadeTimeLineEnum.AGENDA_SERVICO} AS OPERACAO,
                                     '' AS VALORANTERIOR,
                                     A.DESCRICAO AS VALORATUAL,                                                   
                                     A.IDAGENDA AS IDOBJETO,
                                     NOME AS NOMEUSUARIO
                                FROM AGENDA A      
                               INNER JOIN USUARIO USING(IDUSUARIO)                                             
                                LEFT JOIN AGENDAATENDIMENTO AA USING(IDAGENDA)                                                   
                                LEFT JOIN ATENDIMENTO AT USING(IDATENDIMENTO)
                               WHERE A.IDOPORTUNIDADE = @IDOPORTUNIDADE
                                 AND A.REALIZADA = 0
                                 AND A.CANCELADA = 0
                               ORDER BY DATAHORA";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;

                listLinhaDoTempo = await oSQL.OpenAsync<ItemDcTimeLineOportunidade>();

                // Each row is enriched in turn with its own awaited query, so the number of round
                // trips grows with the number of agendas.
                if (listLinhaDoTempo != null)
                {

                    foreach (var item in listLinhaDoTempo)
                    {
                        switch (item.Operacao)
                        {
                            case TipoOporacaoOportunidadeTimeLineEnum.ATIVIDADE:
                                var listAtividades = await GetAtividadesAsync(item.IdOrigem);
                                item.ObjetoOrigem = listAtividades.FirstOrDefault();
                                break;
                            case TipoOporacaoOportunidadeTimeLineEnum.AGENDA_SERVICO:
                                // IdOrigem holds the linked attendance id; a non-zero value makes
                                // the icon lookup read performed services instead of planned ones.
                                item.Icones = await GetIconServicosAgendaAsync(Convert.ToInt64(item.IdObjeto), (item.IdOrigem != 0));
                                break;

                        }

                    }
                }
            }

            return listLinhaDoTempo;

        }

        /// <summary>
        /// Método utilizado para recuperar os eventos da linha de tempo executado, para utilização na visão de detalhe da oportunidade;
        /// </summary>
        public async Task<List<ItemDcTimeLineOportunidade>> GetTimeLineAsync(long IdOportunidade)
        {
            // Executed timeline: a single list merged from the history, notes, completed
            // activities and performed agendas, enriched row by row afterwards.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                // The inner UNION merges history rows, notes tagged NOTA and activities tagged
                // ATIVIDADE with CONCLUIDA = 1, then looks up the user name. The outer UNION adds
                // performed agendas tagged AGENDA_SERVICO, whose IDORIGEM is 0 when no attendance
                // is linked and whose date falls back to the scheduled date. UNION removes fully
                // identical rows. Sorting is newest first, and rows with the same timestamp are
                // ordered by operation code.
                oSQL.SQL = $@"(SELECT A.IDORIGEM, 
                                      A.DATAHORA, 
                                      A.Operacao, 
                                      A.VALORANTERIOR, 
                                      A.VALORATUAL,
                                      A.IDOBJETO, 
                                      USUARIO.NOME AS NOMEUSUARIO
                                 FROM(SELECT IDOPORTUNIDADE_HISTORICO AS IDORIGEM,
                                              DATAHORA,
                                              IDUSUARIO,
                                              TIPO_OPERACAO AS OPERACAO,
                                              VALOR_ANTERIOR AS VALORANTERIOR,
                                              VALOR_ATUAL AS VALORATUAL,
                                              IDOBJETO
                                         FROM OPORTUNIDADE_HISTORICO
                                        WHERE IDOPORTUNIDADE = @IDOPORTUNIDADE
                                       UNION
                                       SELECT IDOPORTUNIDADE_NOTA,
                                              DATAHORA,
                                              IDUSUARIO,
                                              {(int)TipoOporacaoOportunidadeTimeLineEnum.NOTA} AS OPERACAO,
                                              '',
                                              DESCRICAO,
                                              IDOPORTUNIDADE_NOTA AS IDOBJETO
                                         FROM OPORTUNIDADE_NOTA
                                        WHERE IDOPORTUNIDADE = @IDOPORTUNIDADE
                                       UNION
                                       SELECT IDOPORTUNIDADE_ATIVIDADE,
                                              DATAHORA,
                                              IDUSUARIO,
                                              {(int)TipoOporacaoOportunidadeTimeLineEnum.ATIVIDADE} AS OPERACAO,                                             
                                              '',
                                              TA.descricao,
                                              IDOPORTUNIDADE_ATIVIDADE AS IDOBJETO
                                         FROM OPORTUNIDADE_ATIVIDADE
                                          LEFT JOIN OPORTUNIDADE_TIPO_ATIVIDADE TA USING(IDOPORTUNIDADE_TIPO_ATIVIDADE)
                                        WHERE IDOPORTUNIDADE = @IDOPORTUNIDADE
                                          AND COALESCE(CONCLUIDA, 0) = 1) AS A
                                LEFT JOIN USUARIO USING(IDUSUARIO)
                               UNION
                               SELECT COALESCE(IDAGENDAATENDIMENTO, 0) AS IDORIGEM,
                                      CASE
                                        WHEN COALESCE(IDAGENDAATENDIMENTO, 0) = 0 THEN A.DATAHORAAGENDAMENTO
                                        ELSE AT.DATACADASTRO
                                      END AS DATAHORA,
                                      {(int)TipoOporacaoOportunidadeTimeLineEnum.AGENDA_SERVICO} AS OPERACAO,
                                      '' AS VALORANTERIOR,
                                      A.DESCRICAO AS VALORATUAL,                                                   
                                      A.IDAGENDA AS IDOBJETO,
                                      NOME AS NOMEUSUARIO
                                 FROM AGENDA A
                                INNER JOIN USUARIO USING(IDUSUARIO)
                                 LEFT JOIN AGENDAATENDIMENTO USING(IDAGENDA)
                                 LEFT JOIN ATENDIMENTO AT USING(IDATENDIMENTO)
                                WHERE A.IDOPORTUNIDADE = @IDOPORTUNIDADE
                                  AND A.REALIZADA = 1)
                               ORDER BY DATAHORA DESC,OPERACAO ASC";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IdOportunidade;

                // History rows carry whatever TIPO_OPERACAO is stored, so any enum value, SERVICO
                // included, can reach the switch below.
                List<ItemDcTimeLineOportunidade> ListaItens = await oSQL.OpenAsync<ItemDcTimeLineOportunidade>();

                // Returns null, not an empty list, when the query mapping gives null.
                if (ListaItens != null)
                {
                    foreach (var item in ListaItens)
                    {
                        // Activity rows store IDOPORTUNIDADE_ATIVIDADE in IdOrigem, which is why
                        // GetAtividadesAsync is called with that value.
                        switch (item.Operacao)
                        {
                            case TipoOporacaoOportunidadeTimeLineEnum.ATIVIDADE:
                                var listAtividades = await GetAtividadesAsync(item.IdOrigem);
                                item.ObjetoOrigem = listAtividades.FirstOrDefault();
                                break;
                            case TipoOporacaoOportunidadeTimeLineEnum.AGENDA_SERVICO:
                                // Every agenda row here comes from a performed agenda, so
                                // realizado is always true.
                                item.Icones = await GetIconServicosAgendaAsync(Convert.ToInt64(item.IdObjeto), true);
                                break;
                            // For service history rows, the current value shown becomes the title,
                            // and ValorAtual is replaced by the observation read from
                            // SERVICOATENDIMENTO, using IdObjeto as its key. The order matters:
                            // copying the title after the overwrite would lose it.
                            case TipoOporacaoOportunidadeTimeLineEnum.SERVICO:
                                item.Titulo = item.ValorAtual;
                                item.ValorAtual = await GetServicoObservacaoAsync(Convert.ToInt64(item.IdObjeto));
                                break;

                        }

                    }

                    return ListaItens;
                }

                return null;
            }
        }

        /// <summary>
        /// Reads the OBSERVACAO of one SERVICOATENDIMENTO row through the generic Valor column;
        /// returns null when no row exists.
        /// </summary>
        private async Task<string> GetServicoObservacaoAsync(long IdServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT OBSERVACAO AS VALOR
                               FROM SERVICOATENDIMENTO
                              WHERE IDSERVICOATENDIMENTO = @IDSERVICOATENDIMENTO";

                oSQL.ParamByName["IDSERVICOATENDIMENTO"] = IdServico;

                List<EntidadeGenerica> oLista = await oSQL.OpenAsync<EntidadeGenerica>();
                // Only the first row is used; the key is the table's own id, so at most one is
                // expected.
                if (oLista != null && oLista.Count > 0)
                {
                    return oLista.First().Valor.ToString();
                }
                return null;
            }
        }

        /// <summary>
        /// Flexible activity search in which every omitted filter is turned off rather than matched
        /// against null. GetLinhaDoTempoPlanejadoAsync and GetTimeLineAsync call it with just the
        /// activity id and take the first result.
        /// </summary>
        public async Task<List<OportunidadeAtividade>> GetAtividadesAsync(long? IDAtividade
                                                                  , long? IDResponsavel = default(long?)
                                                                  , long? IDTipoAtividade = default(long?)
                                                                  , DateTime? DataInicial = default(DateTime?)
                                                                  , DateTime? Datafinal = default(DateTime?)
                                                                  , long? IDOportunidade = default(long?)
                                                                  , int? Concluida = default(int?)
                                                                  , bool? Atrasada = false
                                                                  )
        {
            // A caller passing null explicitly for Atrasada gets the same result as the false
            // default.
            if (!Atrasada.HasValue) { Atrasada = false; }

            // -1 is the "no filter" marker: each SQL condition has the form "column = @p OR -1 =
            // @p", so a -1 parameter matches every row.
            IDAtividade = IDAtividade ?? -1;
            IDResponsavel = IDResponsavel ?? -1;
            IDTipoAtividade = IDTipoAtividade ?? -1;
            IDOportunidade = IDOportunidade ?? -1;
            Concluida = Concluida ?? -1;

            // An id of 0 returns a list with one blank activity and no query. Timeline callers
            // calling FirstOrDefault then get an empty object instead of null.
            if (IDAtividade == 0)
            {
                return new List<OportunidadeAtividade>() { new OportunidadeAtividade() };
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                // The computed ATRASADA column is 0 for concluded activities and for future ones,
                // and 1 otherwise; for example, an activity dated yesterday with CONCLUIDA null
                // gives 1. Null dates fall back to a very wide fixed range, so omitting
                // DataInicial or Datafinal does not restrict the period. The final date is
                // exclusive.
                oSQL.SQL = @"SELECT A.IDOPORTUNIDADE_ATIVIDADE AS idoportunidadeAtividade,
	                                A.IDOPORTUNIDADE_TIPO_ATIVIDADE as idoportunidadeTipoAtividade,
	                                A.IDOPORTUNIDADE,
	                                A.IDPARCEIRO,
	                                A.IDCONTATO,
	                                A.DESCRICAO,
	                                A.DATAHORA,
	                                A.DURACAO,
	                                A.CONCLUIDA,
		                            A.IDUSUARIO,
		                            A.IDUSUARIORESPONSAVEL,
	                                A.TITULO,
                                    CASE WHEN COALESCE(A.CONCLUIDA, 0) = 1 THEN 0
                                         WHEN A.DATAHORA > CURRENT_TIMESTAMP THEN 0
                                         ELSE 1 
                                    END AS ATRASADA
                               FROM OPORTUNIDADE_ATIVIDADE A
                              WHERE (A.IDOPORTUNIDADE_ATIVIDADE = @IDOPORTUNIDADE_ATIVIDADE OR -1 = @IDOPORTUNIDADE_ATIVIDADE)
                                AND (A.IDUSUARIORESPONSAVEL = @IDUSUARIORESPONSAVEL OR -1 = @IDUSUARIORESPONSAVEL)
                                AND (A.IDOPORTUNIDADE_TIPO_ATIVIDADE = @IDOPORTUNIDADE_TIPO_ATIVIDADE OR -1 = @IDOPORTUNIDADE_TIPO_ATIVIDADE)
                                AND (A.IDOPORTUNIDADE = @IDOPORTUNIDADE OR -1 = @IDOPORTUNIDADE)
                                AND (A.CONCLUIDA = @CONCLUIDA OR -1 = @CONCLUIDA)
                                AND (A.DATAHORA >= COALESCE(@DATAINICIAL, CAST('01/01/1900' AS TIMESTAMP)))
                                AND (A.DATAHORA < COALESCE(@DATAFINAL, CAST('01/01/2500' AS TIMESTAMP)))";

                // When Atrasada is true, the clause added here keeps only unconcluded activities
                // whose date has passed, the same rule that sets ATRASADA to 1.
                if (Atrasada.Value) { oSQL.SQL += " AND (COALESCE(A.CONCLUIDA, 0) = 0 AND A.DATAHORA < CURRENT_TIMESTAMP)"; }

                oSQL.ParamByName["IDOPORTUNIDADE_ATIVIDADE"] = IDAtividade;
                oSQL.ParamByName["IDUSUARIORESPONSAVEL"] = IDResponsavel;
                oSQL.ParamByName["IDOPORTUNIDADE_TIPO_ATIVIDADE"] = IDTipoAtividade;
                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;
                oSQL.ParamByName["CONCLUIDA"] = Concluida;
                oSQL.ParamByName["DATAINICIAL"] = DataInicial;
                oSQL.ParamByName["DATAFINAL"] = Datafinal;

                var list = await oSQL.OpenAsync<OportunidadeAtividade>();

                // The same query object is reused for one lookup per activity, replacing its SQL
                // text and adding the type id, to fill OportunidadeTipoAtividadeEntidade with the
                // type's description and icon.
                foreach (var item in list)
                {
                    oSQL.SQL = @"SELECT TA.idoportunidade_tipo_atividade AS idoportunidadeTipoAtividade,
                                        TA.DESCRICAO,
                                        TA.ICONE
                                        FROM oportunidade_tipo_atividade TA
                                        WHERE TA.idoportunidade_tipo_atividade = @IDTIPOATENDIMENTO       
                                 ";
                    oSQL.ParamByName["IDTIPOATENDIMENTO"] = item.idoportunidadeTipoAtividade;

                    item.OportunidadeTipoAtividadeEntidade = await oSQL.OpenFirstOrDefaultAsync<OportunidadeTipoAtividade>();
                }

                // The returned list contains the activities whose type entity was filled in the
                // loop above.
                return list;
            }
        }
    }
}
