/*
 * Applies the rules for identified occurrences: productivity figures, validation, saving and
 * deleting through repositories, loss-adjusted yield, point-in-polygon tests and a quantity
 * counter. The validation, save and delete methods report failure by adding a message through
 * RegraGeral.AddMensagemValidacao and returning false, so callers read the messages after a false
 * result. The static ocorrenciaIdentificada field is shared state that ValidarDados and
 * NecessitaControle read, so it must be set before they run. PontoSobrepondoPolygonos samples
 * points along a segment and passes them to IsPointInPolygon, and it checks polygon vertices with
 * PontosDentroDoPolygono.
 */
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using OsmSharp.Math.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.geocoordinatecroqui;
using com.pelnedex.crm.domain.ocorrenciavistoria;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.domain.ocorrenciaimagem;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaimagem;
using com.pelnedex.crm.arquitetura.repository.vistoria;
using com.pelnedex.crm.domain.vistoria;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.repository.recomendacao;

namespace com.pelnedex.arquitetura.regras.ocorrenciaidentificada
{
    public class RegraOcorrenciaIdentificada
    {
        /// <summary>
        /// Number of equal steps the segment is split into in PontoSobrepondoPolygonos. It is a
        /// double, so i / quantidadeSubpontos divides as floating point rather than as integers.
        /// </summary>
        private static double quantidadeSubpontos = 150;
        /// <summary>
        /// Read by ValidarDados for the area and by NecessitaControle; if it is null, both throw
        /// NullReferenceException.
        /// </summary>
        public static OcorrenciaIdentificada ocorrenciaIdentificada;

        public static VariaveisOcorrencia GetVariaveisOcorrencia(long idParceiro, long idSafra, long idVinculoImobiliario, long idTalhao, long idAtendimento, long idOcorrenciaIdentificada, decimal produtividadeTela, decimal areaTela, decimal percPerda, long idTalhaoFisico, long idVariedade)
        {
            // Takes the on-screen productivity, area and loss together with the ids, and returns
            // the object whose area and productivity figures fill the result; the harvest forecast
            // comes from a separate query.
            var objTalhao = new OcorrenciaIdentificadaRepository().ProdutividadeProdutor(idParceiro, idSafra, idVinculoImobiliario, idTalhao, idOcorrenciaIdentificada, produtividadeTela, areaTela, percPerda, idTalhaoFisico, idVariedade);
            return new VariaveisOcorrencia
            {
                areaPlantio = objTalhao.Area,
                produtividade = objTalhao.ProdutividadeCalculada,
                produtividadeAtual = objTalhao.ProdutividadeAtual,
                produtividadeAnterior = objTalhao.ProdutividadeAnterior,
                produtividadeTotal = objTalhao.ProdutividadeTotal,
                data_previsao_colheita = new VistoriaRepository().findPrevisaoColheita(idVinculoImobiliario, idTalhao, idParceiro, idSafra, idOcorrenciaIdentificada),
                variacaoProdutividade = objTalhao.VariacaoProdutividade,
            };
        }

        public static bool ValidarDados(OcorrenciaIdentificada ocorrenciaIdentificada)
        {
            int percMaximo = 100;
            // The range is inclusive: 0 and 100 pass, while -0.5 and 100.5 fail. Validation stops
            // at the first failure, so a call adds at most one message.
            if (ocorrenciaIdentificada.percentualDePerda < 0 || ocorrenciaIdentificada.percentualDePerda > percMaximo)
            {
                RegraGeral.AddMensagemValidacao("O percentual de perda deve estar entre 0% e 100%.");
                return false;
            }

            // The area is read from the static field, not from the parameter, so that field must
            // be set first; a zero or negative area fails.
            if (RegraOcorrenciaIdentificada.ocorrenciaIdentificada.area <= 0)
            {
                RegraGeral.AddMensagemValidacao("O Área não pode ser menor ou igual a zero");
                return false;
            }

            return true;
        }

        public static bool SalvarOcorrencia(OcorrenciaIdentificada Ocorrencia)
        {
            if (!new OcorrenciaIdentificadaRepository().Salvar(Ocorrencia))
            {
                RegraGeral.AddMensagemValidacao("Não foi possível salvar as ocorrências.");
                return false;
            }

            return true;
        }
        public static bool ExcluirOcorrencia(long id)
        {
            // A linked recommendation stops the deletion before the repository is called, so
            // nothing is removed in that case.
            if (new RecomendacaoRepository().RecomendacaoTemVinculoComOcorrencia(id))
            {
                RegraGeral.AddMensagemValidacao("Não foi possível excluir, existe vínculo com Recomendação.");
                return false;
            }
            
            if (!new OcorrenciaIdentificadaRepository().Excluir(id))
            {
                RegraGeral.AddMensagemValidacao("Não foi possível excluir as ocorrências.");
                return false;
            }

            return true;
        }
        public static bool SalvarOcorrenciaImagem(OcorrenciaImagem ocorrenciaImagem)
        {
            if (!new OcorrenciaImagemRepository().Salvar(ocorrenciaImagem))
            {
                RegraGeral.AddMensagemValidacao("Não foi possível salvar a imagem.");
                return false;
            }

            return true;
        }

        public static bool ExcluirOcorrenciaImagem(long id)
        {
            if (!new OcorrenciaImagemRepository().Excluir(id))
            {
                RegraGeral.AddMensagemValidacao("Não foi possível excluir as ocorrências.");
                return false;
            }

            return true;
        }

        public static decimal CalculaProdutividade(decimal? produtividadeAnterior, decimal? percentualPerda)
        {
            // Null inputs count as zero. Example: 60 with a 10% loss gives 60 * (100 - 10) / 100 =
            // 54, a 100% loss gives 0, and a null previous productivity gives 0.
            return produtividadeAnterior.GetValueOrDefault() * (((decimal)100 - percentualPerda.GetValueOrDefault()) / (decimal)100);
        }

        public static bool PontosDentroDoPolygono(List<GeoCoordinateCroqui> polygono, GeoCoordinate ponto, bool pararComUmPonto = false)
        {
            if (polygono == null || polygono.Count == 0)
                return false;

            int pointIndex;
            int previousIndex = polygono.Count - 1;
            bool result = false;

            // A vertex that shares either the latitude or the longitude with the point counts as a
            // match, whatever the other coordinate is. The values are compared as formatted text,
            // and this check runs before any crossing test.
            if (polygono.Where(s => s.Latitude.ToString() == ponto.Latitude.ToString() || s.Longitude.ToString() == ponto.Longitude.ToString()).Count() > 0)
                return true;

            // Even-odd ray casting. Each edge runs from previousIndex to pointIndex, starting with
            // the closing edge from the last vertex to the first. An edge toggles the result when
            // the point's latitude lies in the half-open range between the edge's ends and the
            // point's longitude is below the edge's longitude at that latitude. The half-open
            // range keeps a shared vertex from counting twice and skips edges of equal latitude,
            // so the divisor is never zero.
            for (pointIndex = 0; pointIndex < polygono.Count; pointIndex++)
            {
                if (((polygono[pointIndex].Latitude <= ponto.Latitude && ponto.Latitude < polygono[previousIndex].Latitude) ||
                    (polygono[previousIndex].Latitude <= ponto.Latitude && ponto.Latitude < polygono[pointIndex].Latitude)) &&
                    (ponto.Longitude < (polygono[previousIndex].Longitude - polygono[pointIndex].Longitude) * (ponto.Latitude - polygono[pointIndex].Latitude) /
                    (polygono[previousIndex].Latitude - polygono[pointIndex].Latitude) + polygono[pointIndex].Longitude))
                    result = !result;

                // With pararComUmPonto, the method returns true as soon as the crossing count so
                // far is odd, without checking the remaining edges.
                if (pararComUmPonto && result)
                    return true;

                previousIndex = pointIndex;
            }
            return result;
        }

        /// <summary>
        /// Runs the same even-odd test with the axes swapped: edges must straddle the point's
        /// longitude (y), and the crossing is measured on latitude (x). The list needs at least one
        /// vertex, because the first read is polygon[polygonLength - 1].
        /// </summary>
        private static bool IsPointInPolygon(GeoCoordinate point, List<GeoCoordinateCroqui> polygon)
        {
            int polygonLength = polygon.Count;
            int i = 0;
            bool result = false;
            double x = point.Latitude;
            double y = point.Longitude;
            var p = polygon[polygonLength - 1];
            double x1 = p.Latitude, x2, y1 = p.Longitude, y2;
            while (i < polygonLength)
            {
                x2 = x1;
                y2 = y1;
                p = polygon[i++];
                x1 = p.Latitude;
                y1 = p.Longitude;
                // (y1 > y) ^ (y2 > y) holds only when the edge straddles y, which also excludes
                // edges with y1 == y2 and so avoids a zero divisor.
                result ^= ((y1 > y) ^ (y2 > y)) && ((x - x1) < (y - y1) * (x2 - x1) / (y2 - y1));
            }
            return result;
        }

        public static bool PontoSobrepondoPolygonos(List<List<GeoCoordinateCroqui>> listPCOcorrenciaAtual, GeoCoordinateCroqui pointFinal, List<List<GeoCoordinateCroqui>> polygonos, bool verificarPolygonoDentroPoligono)
        {
            // The segment starts at the last point of the first outline in listPCOcorrenciaAtual.
            // If that outline is empty, it starts at pointFinal and every sample equals
            // pointFinal. The list needs at least one outline; otherwise FirstOrDefault returns
            // null and .Count throws.
            var pointInicial = listPCOcorrenciaAtual.FirstOrDefault().Count > 0 ? listPCOcorrenciaAtual.FirstOrDefault()[listPCOcorrenciaAtual.FirstOrDefault().Count - 1] : pointFinal;

            var listPoints = new List<GeoCoordinate>();
            /*************************** Processa subpontos de validação entre os pontos na reta do parceiro  ****************************/
            if (listPoints.Count < 1)
            {
                // i runs from 1 to 149, so the 149 samples lie strictly between the two ends. For
                // example, from (0, 0) to (1.5, 3) the first sample is at fraction 1/150, which
                // gives (0.01, 0.02).
                for (int i = 1; i < quantidadeSubpontos; i++)
                {
                    double fraction = i / quantidadeSubpontos;
                    double deltaX = pointInicial.Latitude + ((pointFinal.Latitude - pointInicial.Latitude) * fraction);
                    double deltaY = pointInicial.Longitude + ((pointFinal.Longitude - pointInicial.Longitude) * fraction);
                    listPoints.Add(new GeoCoordinateCroqui(deltaX, deltaY));
                }
            }

            foreach (var p in listPoints)
            {
                foreach (var po in polygonos)
                {
                    // When this flag is set, every vertex of the other polygon is tested against
                    // the current outline. The test does not use the sample p, so it gives the
                    // same answer on every pass. After it, each sample is tested against the
                    // polygon, and the first hit ends the search.
                    if (verificarPolygonoDentroPoligono)
                    {
                        foreach (var p2 in po)
                        {
                            if (PontosDentroDoPolygono(listPCOcorrenciaAtual.FirstOrDefault(), p2))
                                return true;
                        }

                    }
                    if (IsPointInPolygon(p, po))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static System.Tuple<bool, int> MaisQuantidade(string quantidadeTxt)
        {
            int quantidade = 0;
            // Null or empty text counts as 0, so the result is 1. Non-numeric text makes
            // Convert.ToInt32 throw. The flag is always true.
            if (!String.IsNullOrEmpty(quantidadeTxt))
            {
                quantidade = Convert.ToInt32(quantidadeTxt);
            }
            quantidade = quantidade + 1;
            return new System.Tuple<bool, int>(true, quantidade);
        }

        public static System.Tuple<bool, int> MenosQuantidade(string quantidadeTxt)
        {
            int quantidade = 0;
            if (!DCExtension.IsNullOrEmpty(quantidadeTxt))
            {
                quantidade = Convert.ToInt32(quantidadeTxt);
            }
            quantidade = quantidade - 1;

            // The minimum is 3: "4" gives (true, 3) and "3" gives (false, 2). On failure the
            // decremented value is still returned, so callers must check the flag before using it.
            if (quantidade < 3)
            {
                RegraGeral.AddMensagemValidacao("Tempo não pode ser menor que 3");
                return new System.Tuple<bool, int>(false, quantidade);
            }

            return new System.Tuple<bool, int>(true, quantidade);
        }

        public static bool NecessitaControle()
        {
            // Returns true only when the shared occurrence needs control and no recommendation is
            // linked to it yet.
            if (ocorrenciaIdentificada.necessitaControle && !RecomendacaoRepository.Instance.RecomendacaoTemVinculoComOcorrencia(ocorrenciaIdentificada.idOcorrenciaIdentificada))
            {
                return true;
            }
            return false;
        }


    }
}
