/*
 * Loads the grid rows of applied machine evaluations, optionally narrowed by stage, situation,
 * product and registration date range. The method first builds a suffix of AND clauses from
 * whichever filter values are present. It then appends that suffix after a WHERE 1 = 1 base query
 * and maps each result row onto ContainerBuscaAvaliacaoAplicada.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using CRM.Entidades.container;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class ContainerBuscaAvaliacaoAplicadaDAO : AbstractDAO<ContainerBuscaAvaliacaoAplicada>
    {
        public ContainerBuscaAvaliacaoAplicadaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// A null parameter object adds no clauses, so every evaluation that survives the joins is
        /// returned.
        /// </summary>
        public async Task<List<ContainerBuscaAvaliacaoAplicada>> GetListParaGridAvaliacaoAplicada(ContainerBuscaAvaliacaoMaquinaAplicadaParam ContainerBuscaAvaliacaoMaquinaAplicadaParam)
        {
            // Starts empty, and each filter that is present appends a clause beginning with AND;
            // this is why the base query ends with WHERE 1 = 1.
            string whereadc = string.Empty;

            if (ContainerBuscaAvaliacaoMaquinaAplicadaParam != null)
            {
                if (ContainerBuscaAvaliacaoMaquinaAplicadaParam.AvaliacaoMaquinaAplicadaEtapa.HasValue)
                {
                    whereadc += string.Format(@" AND AMA.IDETAPA = {0} ", ContainerBuscaAvaliacaoMaquinaAplicadaParam.AvaliacaoMaquinaAplicadaEtapa.Value);
                }

                if (ContainerBuscaAvaliacaoMaquinaAplicadaParam.AvaliacaoMaquinaAplicadaSituacao.HasValue)
                {
                    whereadc += string.Format(@" AND AMA.SITUACAO = {0} ", ContainerBuscaAvaliacaoMaquinaAplicadaParam.AvaliacaoMaquinaAplicadaSituacao.Value);
                }

                if (ContainerBuscaAvaliacaoMaquinaAplicadaParam.IDProduto.HasValue)
                {
                    whereadc += string.Format(@" AND P.IDPRODUTO = {0} ", ContainerBuscaAvaliacaoMaquinaAplicadaParam.IDProduto.Value);
                }

                // The date filter applies only when both bounds are set; a start date without an
                // end date adds no date clause at all.
                if (ContainerBuscaAvaliacaoMaquinaAplicadaParam.InicioAvaliacao != null)
                {
                    if (ContainerBuscaAvaliacaoMaquinaAplicadaParam.FimAvaliacao != null)
                    {
                        // Both bounds are formatted as yyyy-MM-dd with the invariant culture, so
                        // the literal does not depend on the thread culture. BETWEEN compares them
                        // with the date part of the registration timestamp, so the first and last
                        // days are both included in full.
                        whereadc += string.Format(@" AND DATE(AMA.DATAHORACADASTRO) BETWEEN '{0}' AND '{1}' ", ContainerBuscaAvaliacaoMaquinaAplicadaParam.InicioAvaliacao.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ContainerBuscaAvaliacaoMaquinaAplicadaParam.FimAvaliacao.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    }
                }
            }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {

                // The inner join to PARCEIROMAQUINA yields one row per link of the machine, and
                // DISTINCT collapses those repeats; the same join drops evaluations whose machine
                // has no such link. The three LEFT JOINs keep evaluations that lack a technical,
                // commercial or financial part. DATAULTIMAAVALIACAO follows the stage: stage 2,
                // for example, takes the commercial date and falls back to the technical one. A
                // stage other than 1, 2 or 3 has no ELSE branch and gets NULL. DESCRICAOETAPA and
                // AVALIACAORECENTE are always NULL and FALSE from this query.
                oSQL.SQL = @"SELECT DISTINCT AMA.IDAVALIACAOMAQUINAAPLICADA AS IDAVALIACAOMAQUINAAPLICADA,
                                              AMA.IDCONFIGURADORAVALIACAO AS IDCONFIGURADORAVALIACAO,  
                                              AMA.CODIGO AS CODIGO,
	                                          DATE(AMA.DATAHORACADASTRO) AS DATAAVALIACAO,
	                                          CA.DESCRICAO AS DESCRICAOCONFIGURADOR,
	                                          P.DESCRICAO AS DESCRICAOMAQUINA,
	                                          PARCEIRO.NOME AS DESCRICAOPARCEIRO,
	                                          U.NOME AS DESCRICAOSOLICITANTE,
	                                          NULL AS DESCRICAOETAPA,
                                              AMA.SITUACAO AS SITUACAO, 
                                              AMA.SITUACAO AS IDSITUACAO,
                                              AMA.IDETAPA AS ETAPA,
                                              AMA.DATAHORAULTIMAALTERACAO,
                                              CASE 
			                                WHEN AMA.IDETAPA = 1 THEN COALESCE(ATA.DATAAVALIACAO, DATE(AMA.DATAHORACADASTRO)) 
                                                WHEN AMA.IDETAPA = 2 THEN COALESCE(ACA.DATAAVALIACAO,DATE(ATA.DATAAVALIACAO)) 
                                                  WHEN AMA.IDETAPA = 3 THEN
                                                      COALESCE(AFA.DATAAVALIACAO, DATE(ACA.DATAAVALIACAO))
                                              END AS DATAULTIMAAVALIACAO,
                                              FALSE AS AVALIACAORECENTE
                                FROM AVALIACAOMAQUINAAPLICADA AMA
	                           INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = AMA.IDPARCEIRO
                               INNER JOIN CONFIGURADORAVALIACAO CA ON CA.IDCONFIGURADORAVALIACAO = AMA.IDCONFIGURADORAVALIACAO
	                           INNER JOIN MAQUINA M ON M.IDMAQUINA = AMA.IDMAQUINA
	                           INNER JOIN PRODUTO P ON P.IDPRODUTO = M.IDPRODUTO
	                           INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = M.IDMAQUINA
	                           INNER JOIN USUARIO U ON U.IDUSUARIO = AMA.IDUSUARIOCADASTRO
	                            LEFT JOIN AVALIACAOTECNICAAPLICADA ATA ON ATA.IDAVALIACAOMAQUINAAPLICADA = AMA.IDAVALIACAOMAQUINAAPLICADA
	                            LEFT JOIN AVALIACAOCOMERCIALAPLICADA ACA ON ACA.IDAVALIACAOMAQUINAAPLICADA = AMA.IDAVALIACAOMAQUINAAPLICADA
	                            LEFT JOIN AVALIACAOFINANCEIRAAPLICADA AFA ON AFA.IDAVALIACAOMAQUINAAPLICADA = AMA.IDAVALIACAOMAQUINAAPLICADA
                               WHERE 1 = 1
                                     " + whereadc;

                // Runs the assembled text asynchronously and maps the columns by alias; the using
                // block disposes the query object once the list is returned.
                return await oSQL.OpenAsync<ContainerBuscaAvaliacaoAplicada>(false);
            }
        }
    }
}
