/*
 * Processes pending map image requests. For each in-progress request whose period has ended, it
 * splits that period into consecutive windows. For each window it asks the feature-info client for
 * an image date, fetches the image, and builds a colour histogram of it. Images are stored and the
 * request is marked finished only when no window threw. The histogram counts pixels whose exact
 * colour is in a fixed palette and turns the counts into fractions.
 */
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Integracao.SentinelHub.Clients;
using CRM.Regras.regras;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Integracao.SentinelHub.Utils
{
    public class MapClientUtil
    {
        /// <summary>
        /// Each palette colour maps to a distinct label, and those labels become the histogram's
        /// keys. A pixel counts only when its RGB matches one of these colours exactly.
        /// </summary>
        private static readonly Dictionary<string, string> CORES_HISTOGRAMA = new Dictionary<string, string>
        {
            { "#583516", "0.10" },
            { "#FF0000", "0.15" },
            { "#FF2A00", "0.20" },
            { "#FF5400", "0.25" },
            { "#FF7F00", "0.30" },
            { "#FFA900", "0.35" },
            { "#FFD400", "0.40" },
            { "#00FF00", "0.45" },
            { "#00EB00", "0.50" },
            { "#00D700", "0.55" },
            { "#00C400", "0.60" },
            { "#00B000", "0.65" },
            { "#009D00", "0.70" },
            { "#008900", "0.75" },
            { "#007600", "0.80" },
            { "#006200", "0.85" },
            { "#004F00", "0.90" },
            { "#002A00", "1.00" }
        };

        /// <summary>
        /// Each window ends DIAS_INTERVALO_BUSCA days after it starts, so it covers that many days
        /// plus one, counting both ends.
        /// </summary>
        public static async Task AtenderMapaSolicitacaoImagemNDVIEmAndamento(int DIAS_INTERVALO_BUSCA = 5)
        {
            MapaSolicitacaoImagemNDVIBO MapaSolicitacaoImagemNDVIBO = new MapaSolicitacaoImagemNDVIBO();
            MapaImagemNDVIBO MapaImagemNDVIBO = new MapaImagemNDVIBO();

            var lista = await MapaSolicitacaoImagemNDVIBO.GetListaPorSituacaoAsync(MapaSolicitacaoStatus.EmAndamento);
            if (lista == null || lista.Count == 0)
                return;

            MapClient MapClient = new MapClient();
            FeatureInfoClient FeatureInfoClient = new FeatureInfoClient();

            foreach (MapaSolicitacaoImagemNDVI solicitacao in lista)
            {
                // Requests whose period has not ended yet stay in progress for a later run.
                if (solicitacao.DataFinal > DAO.Contexto.Instance.DataHoraAtual)
                    continue;

                var imagens = new List<MapaImagemNDVI>();
                bool falhou = false;

                // One parameter object per request, reused and overwritten with each window's
                // dates below.
                ContainerMapaSolicitacaoImagemNDVI parametros = await MapaSolicitacaoImagemNDVIBO.GetContainerMapaSolicitacaoImagemNDVIAsync(solicitacao.IDTalhaoFisico);

                var datas = new List<Tuple<DateTime, DateTime>>();

                DateTime DataInicial = solicitacao.DataInicial;
                DateTime DataFinal = DataInicial.AddDays(DIAS_INTERVALO_BUSCA);
                // Example with a period of day 1 to day 10 and the default of 5: the windows are
                // 1–6 and 7–10. The second end, 12, is clamped to 10. The next start, 11, is past
                // the end, so the loop stops. Each window starts the day after the previous one
                // ends, so windows never overlap.
                while (DataInicial <= solicitacao.DataFinal)
                {
                    datas.Add(new Tuple<DateTime, DateTime>(DataInicial, DataFinal));
                    
                    DataInicial = DataFinal.AddDays(1);
                    DataFinal = DataInicial.AddDays(DIAS_INTERVALO_BUSCA);
                    if (DataFinal > solicitacao.DataFinal)
                        DataFinal = solicitacao.DataFinal;
                }

                foreach(Tuple<DateTime,DateTime> data in datas)
                {
                    parametros.DataInicial = data.Item1;
                    parametros.DataFinal = data.Item2;

                    Console.WriteLine(parametros.Time);

                    try
                    {
                        // A window with no image date, or with no image bytes, is skipped without
                        // counting as a failure. Any exception, including a ClientException from a
                        // status check, sets falhou instead.
                        var dataImagem = await FeatureInfoClient.GetDataImagem(parametros);
                        if (!dataImagem.HasValue)
                            continue;

                        var imgBytes = await MapClient.GetImagem(parametros);
                        if (imgBytes == null)
                            continue;

                        var stringHistograma = JsonConvert.SerializeObject(Histograma(imgBytes));

                        imagens.Add(new MapaImagemNDVI()
                        {
                            IDMapaSolicitacaoImagemNDVI = solicitacao.IDMapaSolicitacaoImagemNDVI,
                            Imagem = imgBytes,
                            DataHoraImagem = dataImagem.Value,
                            Histograma = stringHistograma
                        });
                    }
                    catch (Exception ex)
                    {
                        falhou = true;
                        Console.WriteLine(ex);
                    }
                }

                // When any interval failed, the request stays in progress and is retried by a
                // later run.
                if (falhou)
                    continue;

                // Images are saved before the request is marked finished. If a save throws, the
                // exception leaves the method and the request is not marked finished.
                foreach(MapaImagemNDVI imagem in imagens)
                    await MapaImagemNDVIBO.SalvarAsync(imagem);

                solicitacao.Status = MapaSolicitacaoStatus.Finalizado;
                solicitacao.DataHoraFinalizacao = DAO.Contexto.Instance.DataHoraAtual;
                await MapaSolicitacaoImagemNDVIBO.SalvarAsync(solicitacao);
            }
        }

        /// <summary>
        /// Returns every palette label with the share of counted pixels in its colour. Fully
        /// transparent pixels and colours outside the palette are left out of both the counts and
        /// the total.
        /// </summary>
        public static Dictionary<string, double> Histograma(byte[] imagem)
        {
            using (MemoryStream ms = new MemoryStream(imagem))
            using (Bitmap img = new Bitmap(ms))
            {
                if (img == null)
                    return null;

                var colortotal = new Dictionary<string, long>();

                // Despite the names, the outer variable runs over columns and the inner one over
                // rows, which matches GetPixel's (x, y) order.
                for (int y = 0; y < img.Width; y++)
                {
                    for (int x = 0; x < img.Height; x++)
                    {
                        Color color = img.GetPixel(y, x);
                        if (color.A == 0)
                            continue;

                        string hex = ConvertColorToHex(color);

                        if(CORES_HISTOGRAMA.ContainsKey(hex))
                        {
                            string key = CORES_HISTOGRAMA[hex];
                            if (colortotal.ContainsKey(key))
                            {
                                colortotal[key] = colortotal[key] + 1;
                            }
                            else
                            {
                                colortotal.Add(key, 1);
                            }
                        }
                    }
                }

                var CORES = new Dictionary<string, double>();

                // Every label starts at zero, so palette colours absent from the image still
                // appear in the result.
                foreach (string c in CORES_HISTOGRAMA.Values)
                {
                    CORES.Add(c, 0);
                }
                
                // If no pixel matched, colortotal is empty, the loop below never divides, and
                // every share stays zero. Example: 30 pixels of #00FF00 and 10 of #FF0000 give
                // 0.75 for "0.45" and 0.25 for "0.15".
                long sum = colortotal.Sum(v => v.Value);

                foreach (var item in colortotal)
                {
                    CORES[item.Key] = (double)item.Value / (double)sum;
                }

                return CORES;
            }
        }

        private static string ConvertColorToHex(Color c)
        {
            // Alpha is ignored, and "X2" pads each channel to two uppercase hex digits, so
            // RGB(255, 0, 0) gives "#FF0000", the same form as the palette keys.
            return ("#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2")).ToUpperInvariant();
        }
        
        private static string RGBConvertToRGB(Color c)
        {
            return "RGB(" + c.R.ToString() + "," + c.G.ToString() + "," + c.B.ToString() + ")";
        }
    }
}
