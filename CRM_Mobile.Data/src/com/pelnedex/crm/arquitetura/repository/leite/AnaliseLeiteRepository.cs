/*
 * Builds milk analysis reports for a partner and checks whether the partner has analyses this
 * year. findAnaliseLeite first lists the distinct analyses of the partner's active, non-eliminated
 * locals within a collection date range, ordered by collection date. For each analysis it then
 * runs two more queries. One sums the gross collected volume, run only when the month changes from
 * the previous row. The other loads that analysis's results, which fill the named measurement
 * fields and decide Aprovado. Both public methods hide errors: the report returns null and the
 * check returns false.
 */
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.leite;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.leite
{
    public class AnaliseLeiteRepository : Repository
    {
        private static AnaliseLeiteRepository _Instance;

        public static AnaliseLeiteRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AnaliseLeiteRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns null both when no analysis matches and when any query or step throws, so callers
        /// can't tell the two apart.
        /// </summary>
        public List<AnaliseLeite> findAnaliseLeite(long idParceiro, DateTime? dataInicio, DateTime? dataFim)
        {
            try
            {
                List<object> parametros = new List<object>();
                parametros.Add(idParceiro);
                parametros.Add(dataInicio);
                parametros.Add(dataFim);

                List<AnaliseLeite> listAnalise = this.Select<AnaliseLeite>(@"SELECT DISTINCT ANALISE.IDLOCAL, 
                                                                                    ANALISE.DATACOLETA, 
                        	                                                        ANALISE.DATAANALISE 
                                                                      FROM ANALISE  
                                                                     INNER JOIN LOCAL ON LOCAL.IDLOCAL = ANALISE.IDLOCAL
                                                                     WHERE LOCAL.IDPARCEIRO = ? 
                                                                       AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0
                                                                       AND ANALISE.DATACOLETA BETWEEN ? AND ?", parametros.ToArray(), " ORDER BY ANALISE.DATACOLETA");

                if (listAnalise == null || listAnalise.Count == 0)
                {
                    return null;
                }

                // Starts at -1 so the first row, whose month is always 1 to 12, always triggers
                // the volume query.
                int mesComparativo = -1;
                foreach (AnaliseLeite analise in listAnalise)
                {
                    analise.Aprovado = true;

                    // DataColeta must have a value here. Because rows come sorted by collection
                    // date, only the first analysis of each month gets a volume and the rest of
                    // that month get null. For example, rows from 5 January, 20 January and 3
                    // February carry volumes on the first and third rows only.
                    if (analise.DataColeta.Value.Month != mesComparativo)
                    {
                        mesComparativo = analise.DataColeta.Value.Month;

                        parametros.Clear();
                        parametros.Add(analise.IDLocal);
                        // The month is zero-padded to match STRFTIME('%m'), which yields two
                        // digits. For example, month 3 is bound as "03".
                        parametros.Add(analise.DataColeta.Value.Month.ToString().PadLeft(2, '0'));
                        parametros.Add(dataInicio);
                        parametros.Add(dataFim);

                        // The volume is summed only for the local of the row that opened the
                        // month, and only within the report's date range. If no shipment rows
                        // match, SUM gives NULL, so Volume stays null.
                        decimal? volume = this.Select<Item>(@"SELECT SUM(MRL.QUANTIDADEBRUTO) AS VALOR
                                    FROM MOVIMENTOROMANEIOLEITE MRL 
                                   INNER JOIN ROMANEIOLEITE RL ON RL.IDROMANEIOLEITE = MRL.IDROMANEIOLEITE  
                                   WHERE RL.ATIVO = 1 
                                     AND MRL.ATIVO = 1 
                                     AND MRL.IDLOCAL = ? 
                                     AND STRFTIME('%m', DATE(RL.DATAEMISSAO)) = ? 
                                     AND DATE(RL.DATAEMISSAO) >= ? 
                                     AND DATE(RL.DATAEMISSAO) <= ?", parametros.ToArray()).Select(s => s.valor).FirstOrDefault();
                        analise.Volume = volume;
                    }
                    else
                    {
                        analise.Volume = null;
                    }

                    // The same list is reused. It is cleared and refilled so it holds exactly the
                    // three values the results query binds.
                    parametros.Clear();
                    parametros.Add(analise.IDLocal);
                    parametros.Add(analise.DataColeta);
                    parametros.Add(analise.DataAnalise);

                    // Results are matched by local and by the calendar dates of collection and
                    // analysis, not by analysis ID.
                    List<ResultadoAnalise> resultados = this.Select<ResultadoAnalise>(@"SELECT TA.DESCRICAO AS DESCRICAO, 
                                                                                          RA.RESULTADO, 
                                                                                          RA.IDMOTIVORESULTADOANALISE AS IDMOTIVORESULTADOANALISE
                                                                                     FROM RESULTADOANALISE RA 
                                                                                    INNER JOIN TIPOANALISE TA ON TA.IDTIPOANALISE = RA.IDTIPOANALISE  
                                                                                    INNER JOIN ANALISE ON ANALISE.IDANALISE = RA.IDANALISE 
                                                                                    WHERE ANALISE.IDLOCAL = ? 
                                                                                      AND DATE(ANALISE.DATACOLETA) = DATE(?) 
                                                                                      AND DATE(ANALISE.DATAANALISE) = DATE(?)", parametros.ToArray());
                    if (resultados != null && resultados.Count > 0)
                    {
                        foreach (ResultadoAnalise resultado in resultados)
                        {
                            // Descriptions are tested by substring in a fixed order, and the first
                            // match wins. For example, "CONTAGEM BACTERIANA" sets Contagem, and a
                            // description containing both "GORDURA" and "SOLIDOS" only sets
                            // Gordura. Descriptions that match no keyword are ignored.
                            if (resultado.Descricao.ToUpper().IndexOf("GORDURA") >= 0)
                            {
                                analise.Gordura = resultado.Resultado;

                                // In each branch, a result that has a reason ID sets Aprovado to
                                // false. Once false, it stays false for that analysis.
                                if (analise.Aprovado)
                                {
                                    if (resultado.IDMotivoResultadoAnalise.HasValue)
                                    {
                                        analise.Aprovado = false;
                                    }
                                }
                            }
                            else if (resultado.Descricao.ToUpper().IndexOf("PROTEINA") >= 0)
                            {
                                analise.Proteina = resultado.Resultado;

                                if (analise.Aprovado)
                                {
                                    if (resultado.IDMotivoResultadoAnalise.HasValue)
                                    {
                                        analise.Aprovado = false;
                                    }
                                }
                            }
                            else if (resultado.Descricao.ToUpper().IndexOf("LACTOSE") >= 0)
                            {
                                analise.Lactose = resultado.Resultado;

                                if (analise.Aprovado)
                                {
                                    if (resultado.IDMotivoResultadoAnalise.HasValue)
                                    {
                                        analise.Aprovado = false;
                                    }
                                }
                            }
                            else if (resultado.Descricao.ToUpper().IndexOf("CONTAGEM") >= 0)
                            {
                                analise.Contagem = resultado.Resultado;

                                if (analise.Aprovado)
                                {
                                    if (resultado.IDMotivoResultadoAnalise.HasValue)
                                    {
                                        analise.Aprovado = false;
                                    }
                                }
                            }
                            else if (resultado.Descricao.ToUpper().IndexOf("SOLIDOS") >= 0)
                            {
                                analise.Solidos = resultado.Resultado;

                                if (analise.Aprovado)
                                {
                                    if (resultado.IDMotivoResultadoAnalise.HasValue)
                                    {
                                        analise.Aprovado = false;
                                    }
                                }
                            }
                            else if (resultado.Descricao.ToUpper().IndexOf("CELULAS") >= 0)
                            {
                                analise.Celulas = resultado.Resultado;

                                if (analise.Aprovado)
                                {
                                    if (resultado.IDMotivoResultadoAnalise.HasValue)
                                    {
                                        analise.Aprovado = false;
                                    }
                                }
                            }
                            else if (resultado.Descricao.ToUpper().IndexOf("ESD") >= 0)
                            {
                                analise.ESD = resultado.Resultado;

                                if (analise.Aprovado)
                                {
                                    if (resultado.IDMotivoResultadoAnalise.HasValue)
                                    {
                                        analise.Aprovado = false;
                                    }
                                }
                            }
                            else if (resultado.Descricao.ToUpper().IndexOf("NUL") >= 0)
                            {
                                analise.NUL = resultado.Resultado;

                                if (analise.Aprovado)
                                {
                                    if (resultado.IDMotivoResultadoAnalise.HasValue)
                                    {
                                        analise.Aprovado = false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An analysis with no results at all is not approved.
                        analise.Aprovado = false;
                    }
                }

                return listAnalise;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The current year comes from the device clock as four digits and is compared with
        /// STRFTIME('%Y') of the collection date. Any exception is reported as false.
        /// </summary>
        public bool PossuiAnalisePorParceiroParaoAnoAtual(long idParceiro)
        {
            try
            {
                var anoAtual = DateTime.Now.Year.ToString();

                List<object> parametros = new List<object>();
                parametros.Add(idParceiro);
                parametros.Add(anoAtual);

                List<AnaliseLeite> listAnalise = this.Select<AnaliseLeite>(@"SELECT DISTINCT ANALISE.IDLOCAL, 
                                                                                    ANALISE.DATACOLETA, 
                        	                                                        ANALISE.DATAANALISE 
                                                                      FROM ANALISE  
                                                                     INNER JOIN LOCAL ON LOCAL.IDLOCAL = ANALISE.IDLOCAL
                                                                     WHERE LOCAL.IDPARCEIRO = ? 
                                                                       AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0
                                                                       AND STRFTIME('%Y',ANALISE.DATACOLETA) = ?", parametros.ToArray());

                return listAnalise != null && listAnalise.Count > 0;
            }
            catch
            {
                return false;
            }
        }
    }
}
