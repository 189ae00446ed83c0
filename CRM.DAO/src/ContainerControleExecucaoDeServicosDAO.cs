/*
 * Lists scheduled service-request executions for one day, with a status computed at query time.
 * The public method creates a query on TransactionDB and hands it to the private builder. The
 * builder adds each optional filter clause together with its parameter, then sets the SQL text and
 * the date parameters. The public method then runs the query and maps each row to
 * ContainerControleExecucaoDeServicos.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerControleExecucaoDeServicosDAO : AbstractDAO<ContainerControleExecucaoDeServicos>
    {
        public ContainerControleExecucaoDeServicosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public async Task<List<ContainerControleExecucaoDeServicos>> GetInformacoesExecucaoServicosAsync(ContainerSSFiltro filtro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetInformacoesExecucaoServicosAsync(filtro, oSQL);

                return await oSQL.OpenAsync<ContainerControleExecucaoDeServicos>();
            }
        }

        /// <summary>
        /// Each non-null filter adds its clause and binds its parameter in the same step, so every
        /// parameter a clause references is bound. Filters left null add nothing.
        /// </summary>
        private static void PreparaSQLGetInformacoesExecucaoServicosAsync(ContainerSSFiltro filtro, ISQLQuery oSQL)
        {
            string strTipodeAtendimento = string.Empty;
            if (filtro.TipoDeAtendimento != null)
            {
                strTipodeAtendimento = " AND S.IDTIPODEATENDIMENTO = @IDTIPODEATENDIMENTO";

                oSQL.ParamByName["IDTIPODEATENDIMENTO"] = filtro.TipoDeAtendimento.IDTipoDeAtendimento;
            }

            string strFiltroParceiro = string.Empty;
            if (filtro.Parceiro != null)
            {
                strFiltroParceiro = " AND S.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = filtro.Parceiro.IDParceiro;
            }

            string strFiltroCodigo = string.Empty;
            if (filtro.CodSolicitacao != null)
            {
                strFiltroCodigo = " AND S.CODIGO = @CODSOLICITACAO";
                oSQL.ParamByName["CODSOLICITACAO"] = filtro.CodSolicitacao;
            }

            string strFiltroDocOrigem = string.Empty;
            if (!string.IsNullOrEmpty(filtro.DocOrigem))
            {
                strFiltroDocOrigem = " AND S.DOCUMENTODEORIGEM = @DOCUMENTODEORIGEM";
                oSQL.ParamByName["DOCUMENTODEORIGEM"] = filtro.DocOrigem;
            }

            // Priority, stopped-machine flag and status are enums, bound as their int values.
            string strPrioridade = string.Empty;
            if (filtro.Prioridade != null)
            {
                strPrioridade = " AND S.PRIORIDADE = @PRIORIDADE";
                oSQL.ParamByName["PRIORIDADE"] = (int)filtro.Prioridade.Value;
            }

            string strMaquinaParada = string.Empty;
            if (filtro.MaquinaParada != null)
            {
                strMaquinaParada = " AND S.MAQUINAPARADA = @MAQUINAPARADA";
                oSQL.ParamByName["MAQUINAPARADA"] = (int)filtro.MaquinaParada.Value;
            }

            // This filter is a join rather than a WHERE clause. It keeps only requests that have
            // an SSSERVICO row for the chosen service.
            string strTipoServico = string.Empty;
            if (filtro.Servico != null)
            {
                strTipoServico = @" INNER JOIN SSSERVICO SO ON SO.IDSSSOLICITACAO = S.IDSSSOLICITACAO AND SO.IDSERVICO = @IDSERVICO";
                oSQL.ParamByName["IDSERVICO"] = filtro.Servico.idservico;
            }

            string strSituacao = string.Empty;
            // This clause filters on SITUACAOSOLICITACAO, the status computed in the SELECT, not
            // on the stored S.SITUACAO.
            if (filtro.Situacao != null)
            {
                strSituacao = " AND SITUACAOSOLICITACAO = @SITUACAO";
                oSQL.ParamByName["SITUACAO"] = (int)filtro.Situacao.Value;
            }

            // The computed status is decided in order. First, if every SSSERVICO row of the
            // request has SITUACAO 3, the result is 2; a request with no services also matches
            // here, since 0 equals 0. Next, an agenda running at @DATAHORAATUAL gives 3. An agenda
            // that already ended gives 6. Both of these apply only while the stored status is not
            // 2, 5 or 7; otherwise the stored status is kept. The WHERE clause keeps agendas that
            // end or start within the day. It also keeps agendas that span the DataFiltro moment,
            // such as one running from 22:00 the day before until 02:00 the day after.
            oSQL.SQL = $@"
                            SELECT DISTINCT
	                            A.IDSSSOLICITACAO,
	                            S.CODIGO AS CODIGOSOLICITACAO,
	                            P.NOME AS DESCRICAOPARCEIRO,
	                            TS.DESCRICAO AS DESCRICAOTIPODESOLICITACAO,
	                            PP.DESCRICAO AS DESCRICAOMAQUINARIO,
	                            A.DATAHORAINICIO,
	                            A.DATAHORAFIM,
                                (CASE 
								  	WHEN (SELECT COUNT(SE.IDSSSOLICITACAO) FROM SSSERVICO SE WHERE SE.IDSSSOLICITACAO = S.IDSSSOLICITACAO) = (SELECT COUNT(SE.IDSSSOLICITACAO) FROM SSSERVICO SE WHERE SE.IDSSSOLICITACAO = S.IDSSSOLICITACAO AND SE.SITUACAO == 3) THEN 2
					                WHEN DATETIME(A.DATAHORAINICIO) < DATETIME(@DATAHORAATUAL) AND DATETIME(A.DATAHORAFIM) > DATETIME(@DATAHORAATUAL) AND S.SITUACAO NOT IN (2,5,7) THEN 3
					                WHEN DATETIME(A.DATAHORAFIM) < DATETIME(@DATAHORAATUAL) AND S.SITUACAO NOT IN (2,5,7) THEN 6 
				                    ELSE S.SITUACAO END) AS SITUACAOSOLICITACAO
                            FROM AGENDA A 
	                            INNER JOIN SSSOLICITACAO S ON S.IDSSSOLICITACAO = A.IDSSSOLICITACAO
	                            INNER JOIN TIPOSDESOLICITACAODESERVICO TS ON TS.IDTIPOSDESOLICITACAODESERVICO = S.IDTIPOSDESOLICITACAODESERVICO
	                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = S.IDPARCEIRO
                                {strTipoServico}
	                            LEFT JOIN MAQUINA M ON M.IDMAQUINA = S.IDPRODUTOMAQUINA
	                            LEFT JOIN PRODUTO PP ON PP.IDPRODUTO = M.IDPRODUTO
                            WHERE ((DATETIME(A.DATAHORAFIM) BETWEEN DATETIME(@DATAHORAINICIO) AND DATETIME(@DATAHORAFIM)) OR (DATETIME(A.DATAHORAINICIO) BETWEEN DATETIME(@DATAHORAINICIO) AND DATETIME(@DATAHORAFIM)) OR (DATETIME(@DATAFILTRO) BETWEEN DATETIME(A.DATAHORAINICIO) AND DATETIME(A.DATAHORAFIM)))
                            {strTipodeAtendimento}
                            {strFiltroParceiro}
                            {strFiltroCodigo}
                            {strFiltroDocOrigem}
                            {strPrioridade}
                            {strMaquinaParada}
                            {strSituacao}
                            GROUP BY A.IDAGENDA, S.IDSSSOLICITACAO, A.DATAHORAINICIO, A.DATAHORAFIM, P.NOME, TS.DESCRICAO, PP.DESCRICAO";

            // A DataFiltro of 14:30 gives bounds of 00:00:00 and 23:59:59 on that same day.
            // DataFiltro itself is passed unchanged as @DATAFILTRO for the spanning-agenda test.
            var dataInicio = new System.DateTime(filtro.DataFiltro.Year, filtro.DataFiltro.Month, filtro.DataFiltro.Day, 0, 0, 0);
            var dataFim = new System.DateTime(filtro.DataFiltro.Year, filtro.DataFiltro.Month, filtro.DataFiltro.Day, 23, 59, 59);

            oSQL.ParamByName["DATAHORAINICIO"] = dataInicio;
            oSQL.ParamByName["DATAHORAFIM"] = dataFim;
            oSQL.ParamByName["DATAFILTRO"] = filtro.DataFiltro;
            // The current time comes from Contexto.Instance, so the in-progress and ended statuses
            // depend on when the query runs.
            oSQL.ParamByName["DATAHORAATUAL"] = Contexto.Instance.DataHoraAtual;
        }
    }
}
