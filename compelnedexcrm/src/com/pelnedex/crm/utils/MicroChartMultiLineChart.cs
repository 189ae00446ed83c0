using System.Collections.Generic;
using System.Linq;
using Microcharts;
using SkiaSharp;

namespace com.pelnedex.crm.com.pelnedex.crm.utils
{
    /// <summary>
    /// A line chart of several series over the same labels (one line per list of entries, drawn in
    /// its entries' colour). The scale takes every series into account.
    /// </summary>
    public class MicroChartMultiLineChart : LineChart
    {
        private List<List<Entry>> multilineEntries = new List<List<Entry>>();

        public List<List<Entry>> multiline_entries
        {
            get { return multilineEntries; }
            set
            {
                multilineEntries = value ?? new List<List<Entry>>();
                Entries = multilineEntries.SelectMany(e => e).ToList();
            }
        }

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            int pontos = multilineEntries.Select(e => e.Count).DefaultIfEmpty(0).Max();
            if (pontos == 0)
                return;

            float minimo = MinValue, maximo = MaxValue;
            float faixa = maximo - minimo == 0 ? 1 : maximo - minimo;
            float largura = width - 2 * Margin, altura = height - 2 * Margin;
            float passo = pontos > 1 ? largura / (pontos - 1) : 0;

            foreach (var serie in multilineEntries.Where(s => s.Count > 0))
            {
                var cor = serie[0].Color;
                var posicoes = serie.Select((e, i) => new SKPoint(Margin + i * passo, Margin + altura - (e.Value - minimo) / faixa * altura)).ToList();
                if (LineMode != LineMode.None && posicoes.Count > 1)
                {
                    using (var linha = new SKPaint { Color = cor, StrokeWidth = LineSize, Style = SKPaintStyle.Stroke, IsAntialias = true })
                    using (var caminho = new SKPath())
                    {
                        caminho.MoveTo(posicoes[0]);
                        foreach (var p in posicoes.Skip(1))
                            caminho.LineTo(p);
                        canvas.DrawPath(caminho, linha);
                    }
                }
                if (PointMode != PointMode.None)
                {
                    using (var ponto = new SKPaint { Color = cor, Style = SKPaintStyle.Fill, IsAntialias = true })
                        foreach (var p in posicoes)
                        {
                            if (PointMode == PointMode.Square)
                                canvas.DrawRect(p.X - PointSize / 2, p.Y - PointSize / 2, PointSize, PointSize, ponto);
                            else
                                canvas.DrawCircle(p, PointSize / 2, ponto);
                        }
                }
            }
        }
    }
}
