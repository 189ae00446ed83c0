using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.clima
{
    /// <summary>
    /// The weather report of the place chosen on the weather screen: the partner, property and
    /// field, the current conditions, the map snapshot when one is shown, today's hour by hour
    /// figures and the daily forecast. Call order is constructor, BeginPDF, CreateReport,
    /// EndPDF; GetIntent opens the file.
    /// </summary>
    public class RelatorioClimaPDF
    {
        private readonly Context context;
        private readonly string fileName;
        private reportPDF pdf;
        private bool terminado;

        public string filePath { get; private set; }

        public RelatorioClimaPDF(Context context, string fileName)
        {
            this.context = context;
            this.fileName = fileName;
            Java.IO.File diretorio = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));
            if (!diretorio.Exists())
                diretorio.Mkdirs();
            filePath = System.IO.Path.Combine(diretorio.AbsolutePath, fileName);
        }

        public void BeginPDF()
        {
            pdf = new reportPDF(fileName, 25, 25, 30, 30);
            pdf.IniciaPDF("Relatório de Clima");
            terminado = false;
        }

        public void EndPDF()
        {
            if (pdf == null || terminado)
                return;
            pdf.TerminaPDF();
            terminado = true;
        }

        public Intent GetIntent()
        {
            Java.IO.File arquivo = new Java.IO.File(filePath);
            Android.Net.Uri uri;
            if (Build.VERSION.SdkInt <= BuildVersionCodes.Kitkat)
                uri = Android.Net.Uri.FromFile(arquivo);
            else
                uri = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".provider", arquivo);

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, "application/pdf");
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);
            return intent;
        }

        private void Campo(string label, string texto)
        {
            if (pdf.VerificaNovaPagina(30 + pdf.PosicaoY))
                pdf.NovaPagina();
            pdf.AdicionaLabelTexto(label.ToUpper(), texto ?? string.Empty, 130, 0, 9, true, 90);
        }

        public void CreateReport(ContainerDadosClima dados, ContainerFiltroClima filtros, byte[] mapa)
        {
            Campo("Parceiro:", filtros?.ParceiroEntidade?.nome);
            Campo("Propriedade:", filtros?.PropriedadeEntidade?.DescricaoLocal ?? filtros?.PropriedadeEntidade?.descricao);
            Campo("Talhão:", filtros?.TalhaoFisicoEntidade?.Nome);
            if (dados == null || !dados.Preenchido)
            {
                pdf.AdicionaLinhaHorizontal(true);
                pdf.AdicionaTexto("Sem dados climáticos para o local selecionado.");
                return;
            }

            Campo("Local:", dados.Agora_Local);
            Campo("Data/hora:", dados.Agora_DataHora.ToString("dd/MM/yyyy HH:mm"));
            Campo("Condição:", dados.Agora_Descricao);
            Campo("Temperatura:", dados.Agora_Temperatura);
            Campo("Mínima / máxima:", dados.Agora_Temperatura_Minima + " / " + dados.Agora_Temperatura_Maxima);
            Campo("Chuva acumulada:", dados.Agora_ChuvaAcumulada);
            Campo("Precipitação:", dados.Agora_Precipitacao);
            Campo("Umidade:", dados.Agora_Umidade);
            Campo("Vento:", dados.Agora_VentoVelocidade + " " + dados.Agora_VentoDirecao);
            Campo("Pressão:", dados.Agora_Pressao);
            Campo("Ponto de orvalho:", dados.Agora_PontoDeOrvalho);
            Campo("Radiação solar:", dados.Agora_RadiacaoSolar);
            pdf.AdicionaLinhaHorizontal(true);

            if (mapa != null && mapa.Length > 0)
            {
                if (pdf.VerificaNovaPagina(300 + pdf.PosicaoY))
                    pdf.NovaPagina();
                pdf.AdicionaImagem(mapa, 0, pdf.PosicaoY + 280, pdf.LarguraUtildaPagina, 280, iTextSharp.text.Element.ALIGN_CENTER);
                pdf.AvancaPonteiro(290);
            }

            if (dados.hojeClima != null && dados.hojeClima.Any())
            {
                pdf.AdicionaTextoDestaque("HOJE", 9);
                Colunas("HORA", "TEMPERATURA", "CHUVA", "VENTO", "UMIDADE", true);
                foreach (var hora in dados.hojeClima)
                    Colunas(hora.Hora, hora.Temperatura, hora.Chuva, hora.Vento, hora.Umidade, false);
                pdf.AvancaPonteiro();
            }

            if (dados.Diario != null && dados.Diario.Any())
            {
                pdf.AdicionaTextoDestaque("PREVISÃO", 9);
                Colunas("DIA", "MÍN / MÁX", "CHUVA", "VENTO", "UMIDADE", true);
                foreach (var dia in dados.Diario)
                    Colunas(dia.Dia.ToString("dd/MM/yyyy"), dia.TemperaturaMinima + " / " + dia.TemperaturaMaxima,
                        dia.Chuva + (string.IsNullOrEmpty(dia.ChuvaProbabilidade) ? string.Empty : " (" + dia.ChuvaProbabilidade + ")"),
                        dia.VentoVelocidade + " " + dia.VentoDirecaoSigla, dia.Umidade, false);
            }
        }

        private void Colunas(string c1, string c2, string c3, string c4, string c5, bool cabecalho)
        {
            if (pdf.VerificaNovaPagina(30 + pdf.PosicaoY))
                pdf.NovaPagina();
            float posY = pdf.PosicaoY + 3;
            int fonte = cabecalho ? 8 : 7;
            pdf.AdicionaTextoXY(c1 ?? string.Empty, 0, posY, cabecalho, 0, fonte);
            pdf.AdicionaTextoXY(c2 ?? string.Empty, 110, posY, cabecalho, 0, fonte);
            pdf.AdicionaTextoXY(c3 ?? string.Empty, 220, posY, cabecalho, 0, fonte);
            pdf.AdicionaTextoXY(c4 ?? string.Empty, 330, posY, cabecalho, 0, fonte);
            pdf.AdicionaTextoXY(c5 ?? string.Empty, 440, posY, cabecalho, 0, fonte);
            pdf.AvancaPonteiro();
        }
    }
}
