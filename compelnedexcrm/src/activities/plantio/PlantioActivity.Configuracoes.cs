/*
 * Builds a paginated PDF report of planting records and applies per-field display and requirement
 * settings to the planting form, including checks on its observation and image rules.
 * CriaRelatorio walks a list of planting containers and writes the record's headers, property,
 * activity data, observation and images through one reportPDF instance, then returns what
 * TerminaPDF returns. The form methods share the Configuracoes dictionary, which
 * BuscarConfiguracao fills on its first call from GetConfiguracoesCamposPlantio. AjustaBloqueio
 * reads that dictionary directly, so something must load it before AjustaBloqueio runs. The
 * validation methods show a message at the top of the screen and return false when a rule fails.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm;
using com.pelnedex.crm.activities.relatorio;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.SQLite;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.plantio
{
  public partial class PlantioActivity : CRMActivity
  {
    /// <summary>
    /// Each container with IDPlantio other than -1 gets its record sections, and every container,
    /// whatever its id, gets an observation block and its images. Two-column rows follow one
    /// pattern: save PosicaoY, write the left label normally, then write the right one with the XY
    /// variant at that same saved Y.
    /// </summary>
    async System.Threading.Tasks.Task<string> CriaRelatorio(string Produtor, List<ContainerSOLMERAPlantio> lista)
    {
      // Each run of characters outside ASCII letters and digits becomes one underscore. For
      // example, "João & Filhos" becomes "Jo_o_Filhos".
      string produtorNoArquivo = Regex.Replace(Produtor, "[^0-9a-zA-Z]+", "_");
      // The timestamp uses dashes and an underscore instead of slashes and colons, so the file
      // name has none of those characters.
      string pdfPath = string.Format("{0}_{1}.pdf", (object) produtorNoArquivo, (object) Contexto.Instance.DataHoraAtual.ToString("dd-MM-yyyy_HH-mm-ss"));
      reportPDF reportPDF = new reportPDF(pdfPath, 25f, 25f, 30f, 30f);
      reportPDF.IniciaPDF(this.GetString(Resource.String.PlantioRelatorioTitulo), "");
      float posY;
      // Tracks whether a record section has been written yet, so that no page break comes before
      // the first record.
      bool algumRegistroEscrito = false;
      foreach (ContainerSOLMERAPlantio containerSolmeraPlantio in lista)
      {
        List<PlantioColheitaImagem> plantioColheitaImagemList;
        // A container whose IDPlantio is -1 skips all record sections but still reaches the
        // observation and image code below.
        if (containerSolmeraPlantio.IDPlantio != -1L)
        {
          // Only records after the first start on a new page. A container with id -1 never causes
          // a break.
          if (algumRegistroEscrito)
            reportPDF.NovaPagina();
          reportPDF.AdicionaTextoDestaque(this.GetString(Resource.String.RelatorioRegistroPlantio).ToUpper());
          // The Y value is saved before the left field so the contact on the right lands on the
          // same row.
          posY = reportPDF.PosicaoY;
          // Values longer than 46 characters are cut to their first 46 so they fit the column. The
          // null-conditional length check lets a null value pass through unchanged.
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(MobileContext.Instance.getNomenclaturaProdutor("Parceiro"), 20), containerSolmeraPlantio.Parceiro?.Length > 46 ? containerSolmeraPlantio.Parceiro.Substring(0, 46) : containerSolmeraPlantio.Parceiro, 110f, 0, 9, true, 30);
          reportPDF.AdicionaLabelTextoXY(this.GetString(Resource.String.CheckList_Contato).ToUpper() + "......: ", containerSolmeraPlantio.Contato?.Length > 46 ? containerSolmeraPlantio.Contato.Substring(0, 46) : containerSolmeraPlantio.Contato, 75f, 320f, posY, 0, 9, true, 23);
          posY = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.GerenciarAtendimentosLabelFormResp), 20), containerSolmeraPlantio.Usuario, 110f);
          reportPDF.AdicionaLabelTextoXY(this.GetString(Resource.String.CheckList_Data).ToUpper() + "..: ", containerSolmeraPlantio.DataInicio.HasValue ? containerSolmeraPlantio.DataInicio.Value.ToString("dd/MM/yyyy") : "", 75f, 320f, posY);
          posY = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.OperacaoNewForm_TIPOATENDIMENTOOPERACAO), 20), containerSolmeraPlantio.TipoDeAtendimento, 110f);
          reportPDF.AvancaPonteiro(15f);
          reportPDF.AdicionaTextoDestaque(this.GetString(Resource.String.CheckList_TituloPropriedadeRelatorio).ToUpper());
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.CheckList_TituloPropriedadeRelatorio), 20), containerSolmeraPlantio.Propriedade, 110f);
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.Localizacao_ENDERECO), 20), containerSolmeraPlantio.Endereco, 110f);
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.Localizacao_BAIRRO), 20), containerSolmeraPlantio.Bairro, 110f);
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.Localizacao_CIDADE) + "/UF", 20), containerSolmeraPlantio.Cidade + "/" + containerSolmeraPlantio.uf, 110f);
          reportPDF.AvancaPonteiro(15f);
          reportPDF.AdicionaTextoDestaque(TZ.TXT_DADOSDAATIVIDADE().ToUpper());
          posY = reportPDF.PosicaoY;
          // The area stays empty when it has no value, so the plot line then reads "name -  unit".
          // Otherwise it has three decimals, with a dot turned into a comma.
          string areaTalhao = "";
          if (containerSolmeraPlantio.AreaTalhaoFisico.HasValue)
            areaTalhao = string.Format("{0:0.000}", (object) containerSolmeraPlantio.AreaTalhaoFisico.Value).Replace(".", ",");
          string talhao = string.Format("{0} - {1} {2}", (object) (containerSolmeraPlantio.TalhaoFisico?.Length > 20 ? containerSolmeraPlantio.TalhaoFisico.Substring(0, 20) : containerSolmeraPlantio.TalhaoFisico), (object) areaTalhao, (object) containerSolmeraPlantio.UNAreaTalhaoFisico);
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.MenuPrompt_ATIVIDADE), 20), containerSolmeraPlantio.Atividade, 110f);
          reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(TZ.TXT_TALHAO(), 18), talhao, 105f, 254f, posY, 0, 9, true, 29);
          posY = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.PlantioFRMMSG_SAFRA), 20), containerSolmeraPlantio.Safra?.Length > 46 ? containerSolmeraPlantio.Safra.Substring(0, 46) : containerSolmeraPlantio.Safra, 110f);
          reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(this.GetString(Resource.String.Semeadura), 18), containerSolmeraPlantio.DataSemeadura.HasValue ? containerSolmeraPlantio.DataSemeadura.Value.ToString("dd/MM/yyyy") : "", 105f, 254f, posY);
          posY = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(this.GetString(Resource.String.PlantioFRMMSG_CULTURA), 20), containerSolmeraPlantio.Variedade, 110f, 0, 9, true, 21);
          // This is the pointer after the left-column cultivar row, which may wrap, saved before
          // the right-column Stand is written.
          float posY1 = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(this.GetString(Resource.String.PlantioFRMMSG_Stand), 18), containerSolmeraPlantio.Stand?.Length > 46 ? containerSolmeraPlantio.Stand.Substring(0, 46) : containerSolmeraPlantio.Stand, 105f, 254f, posY);
          // The pointer moves by the difference between the saved left-column position and the
          // current one, so the next row starts from where the cultivar row ended.
          reportPDF.AvancaPonteiro(posY1 - reportPDF.PosicaoY);
          posY = reportPDF.PosicaoY;
          string rendimentoEsperado = "";
          string producaoEsperada = "";
          // The unit abbreviations are looked up only when a forecast productivity exists. Each
          // configuration holds a unit id as text, which is parsed to long and resolved to its
          // Sigla.
          if (containerSolmeraPlantio.ProdutividadePrevista.HasValue)
          {
            string siglaProdutividade = "";
            string siglaArea = "";
            ConfiguracoesBO configuracoesBo1 = new ConfiguracoesBO();
            string idUnidadeProdutividade = configuracoesBo1.GetConfiguracao(DCConfiguracao.PRODUTIVIDADE)?.Valor;
            ConfiguracoesBO configuracoesBo2 = new ConfiguracoesBO();
            string idUnidadeArea = configuracoesBo2.GetConfiguracao(DCConfiguracao.AREA)?.Valor;
            if (!idUnidadeProdutividade.IsNullOrEmpty())
            {
              UnidadeDeMedidaBO unidadeDeMedidaBo = new UnidadeDeMedidaBO();
              long i = Convert.ToInt64(idUnidadeProdutividade);
              siglaProdutividade = unidadeDeMedidaBo.Get(i).Sigla;
            }
            if (!idUnidadeArea.IsNullOrEmpty())
            {
              UnidadeDeMedidaBO unidadeDeMedidaBo = new UnidadeDeMedidaBO();
              long i = Convert.ToInt64(idUnidadeArea);
              siglaArea = unidadeDeMedidaBo.Get(i).Sigla;
            }
            // Produces yield per area, such as "12,500 X/Y" for 12.5 with the productivity
            // abbreviation X and the area abbreviation Y. The total production just below carries
            // only the productivity abbreviation.
            rendimentoEsperado = string.Format("{0:0.000}", (object) containerSolmeraPlantio.ProdutividadePrevista.Value).Replace(".", ",") + " " + siglaProdutividade + "/" + siglaArea;
            producaoEsperada = string.Format("{0:0.000}", (object) containerSolmeraPlantio.ProdutividadePrevistaTotal.Value).Replace(".", ",") + " " + siglaProdutividade;
          }
          // The area abbreviation is read again here, apart from the block above, so the planted
          // area gets its unit even when no productivity forecast exists.
          string siglaAreaPlantio = string.Empty;
          ConfiguracoesBO configuracoesBo3 = new ConfiguracoesBO();
          string idUnidadeAreaPlantio = configuracoesBo3.GetConfiguracao(DCConfiguracao.AREA)?.Valor;
          if (!idUnidadeAreaPlantio.IsNullOrEmpty())
          {
            UnidadeDeMedidaBO unidadeDeMedidaBo = new UnidadeDeMedidaBO();
            long i = Convert.ToInt64(idUnidadeAreaPlantio);
            siglaAreaPlantio = unidadeDeMedidaBo.Get(i).Sigla;
          }
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(TZ.TXT_PRODUTIVIDADE(), 20), rendimentoEsperado, 110f);
          reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(this.GetString(Resource.String.Plantio_Sementes_M), 18), containerSolmeraPlantio.SementesPorMetro?.ToString(), 105f, 254f, posY);
          posY = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(TZ.MENU_ESTADIO_FENOLOGICO(), 20), containerSolmeraPlantio.EstadioFenologico, 110f);
          reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(this.GetString(Resource.String.Plantio_Plantas_M), 18), containerSolmeraPlantio.PlantasPorMetro?.ToString(), 105f, 254f, posY);
          posY = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTexto(InserePontosParaRelatorio(TZ.TXT_PRODUCAO(), 20), producaoEsperada, 110f);
          string areaPlantio = containerSolmeraPlantio.AreaPlantio.HasValue ? string.Format("{0:0.000}", (object) containerSolmeraPlantio.AreaPlantio.Value).Replace(".", ",") + " " + siglaAreaPlantio : "";
          reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(TZ.TXT_AREA_PLANTIO(), 18), areaPlantio, 105f, 254f, posY);
          posY = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(TZ.TXT_DATAINICIO(), 18), containerSolmeraPlantio.DataInicial.HasValue ? containerSolmeraPlantio.DataInicial.Value.ToString("dd/MM/yyyy") : "", 105f, 254f, posY);
          posY = reportPDF.PosicaoY;
          reportPDF.AdicionaLabelTextoXY(InserePontosParaRelatorio(TZ.TXT_DATA_TERMINO(), 18), containerSolmeraPlantio.DataFinal.HasValue ? containerSolmeraPlantio.DataFinal.Value.ToString("dd/MM/yyyy") : "", 105f, 254f, posY);
          algumRegistroEscrito = true;
        }
        // The observation heading is written for every container, even when the observation is
        // empty or the container's id is -1.
        reportPDF.AvancaPonteiro(15f);
        reportPDF.AdicionaTextoDestaque(this.GetString(Resource.String.MENU_Observacoes).ToUpper());
        if (!string.IsNullOrEmpty(containerSolmeraPlantio.Observacao))
        {
          // The box height is the text's measured height when wrapped at the usable page width in
          // 10-point Consolas, plus 20 points of padding.
          int Qtd = TextMeter.MeasureTextSize(containerSolmeraPlantio.Observacao, (double) reportPDF.LarguraUtildaPagina, 10.0, "Consolas").Height + 20;
          reportPDF.AdicionaCaixaDeTextoXY(containerSolmeraPlantio.Observacao, 0.0f, reportPDF.PosicaoY, reportPDF.LarguraUtildaPagina, (float) Qtd);
        }
        plantioColheitaImagemList = new PlantioColheitaImagemBO().GetListPorPlantioColheita(containerSolmeraPlantio.IDPlantio);
        // The lambda captures the local posY. After a page change, posY is reset to
        // PosicaoYAnterior, so later XY placements use the new page's position.
        reportPDF.eventoAoMudarPagina = new Action(() => posY = reportPDF.PosicaoYAnterior);
        if (plantioColheitaImagemList != null && plantioColheitaImagemList.Count > 0)
        {
          reportPDF.AvancaPonteiro(15f);
          reportPDF.AdicionaTextoDestaque(this.GetString(Resource.String.ExibicaoTitulo).ToUpper());
          // All images are loaded once to find the widest. A widest image over 650 is treated as
          // 600, and the layout below is scaled from that figure.
          float? totLarguraImg = plantioColheitaImagemList.Select(s => iTextSharp.text.Image.GetInstance(s.Imagem)).Max(s => s.Width);
          if ((double) totLarguraImg.GetValueOrDefault() > 650.0 & totLarguraImg.HasValue)
            totLarguraImg = new float?(600f);
          // This sets the x position of the caption column. For a widest image of 600, 170/600*100
          // is about 28.33, giving x = 298.33. For a widest image of 400, it gives 42.5 and x =
          // 312.5.
          float? nullable = totLarguraImg.HasValue ? new float?(170f / totLarguraImg.GetValueOrDefault() * 100f) : new float?();
          float? xImagemIni = nullable.HasValue ? new float?(nullable.GetValueOrDefault() + 270f) : new float?();
          float MaxH = 0.0f;
          foreach (PlantioColheitaImagem plantioColheitaImagem in plantioColheitaImagemList)
          {
            // Each image row starts 6 points below the current pointer.
            posY = reportPDF.PosicaoY + 6f;
            // The caption is measured in 10-point Courier at a width equal to the caption x
            // position. Captions over 1000 characters get 150 extra points, and others get 15.
            int Qtd1 = TextMeter.MeasureTextSize(plantioColheitaImagem.Observacao, (double) xImagemIni.Value, 10.0, "Courier").Height + (plantioColheitaImagem.Observacao?.Length > 1000 ? 150 : 15);
            int alturaLegenda = Qtd1 + 10;
            // NovaPagina is given the Y the caption would reach: caption height + 10 + 18 + posY.
            // When it returns true, a page was started, and the row moves 15 points down from the
            // new top.
            if (reportPDF.NovaPagina(alturaLegenda + 18 + posY, false))
            {
              reportPDF.AvancaPonteiro(15f);
              posY = reportPDF.PosicaoY;
            }
            // The image goes at x 0 within a 223 by 160 box, scaled against the widest image.
            // Item2 of the result is used as the row height.
            MaxH = reportPDF.AdicionaXYImagem(plantioColheitaImagem.Imagem, 0.0f, posY, 223f, 160f, totLarguraImg).Item2;
            reportPDF.AdicionaTextoDestaqueXY(this.GetString(Resource.String.ImageCapture_Image), xImagemIni.Value, posY);
            posY += 15f;
            // The caption box starts 15 points below the title. Its height is the larger of the
            // measured caption and the image height, minus those 15 points.
            reportPDF.AdicionaCaixaDeTextoXY(plantioColheitaImagem.Observacao, xImagemIni.Value + 2f, posY, reportPDF.LarguraUtildaPagina - xImagemIni.Value, (Qtd1 > MaxH ? Qtd1 : MaxH) - 15f);
            // The pointer moves past the image height, so the next row begins below this image.
            reportPDF.AvancaPonteiro(MaxH);
          }
        }
      }
      // Every record, observation and image has been written at this point. TerminaPDF closes the
      // document, and its result is returned.
      return reportPDF.TerminaPDF();
    }

    /// <summary>
    /// The dictionary is built on the first call and reused after that. A key missing from
    /// GetConfiguracoesCamposPlantio's list makes the indexer throw KeyNotFoundException.
    /// </summary>
    private string BuscarConfiguracao(string key)
    {
      if (Configuracoes == null)
        Configuracoes = GetConfiguracoesCamposPlantio();
      return Configuracoes[key];
    }

    /// <summary>
    /// Each field is shown, hidden or marked required by its configuration key. The start and end
    /// dates share one key.
    /// </summary>
    private void AjustaCamposDeAcordoComConfigPlantio()
    {
      AjustaCampo(ovLBL_PlanoCultivo, ovTXT_PlanoCultivo, ovLL_PlanoCultivo, "PLANTIO_EXIBIRPLANOCULTIVO");
      AjustaCampo(ovLBL_TipoPlantio, ovTXT_TipoPlantio, ovLL_TipoPlantio, "PLANTIO_EXIBIRTIPOPLANTIO");
      AjustaCampo(ovLBL_DataInicial, ovTXT_DataInicial, ovLL_DataInicial, "PLANTIO_EXIBIRDATAINICIOTERMINO");
      AjustaCampo(ovLBL_DataFinal, ovTXT_DataFinal, ovLL_DataFinal, "PLANTIO_EXIBIRDATAINICIOTERMINO");
      AjustaCampo(ovLBL_Cultivar, ovTXT_Cultivar, ovLL_Cultivar, "PLANTIO_EXIBIRVARIEDADE");
      AjustaCampo(ovLBL_NivelTecnologico, ovTXT_NivelTecnologico, ovLL_NivelTecnologico, "ASSISTENCIATECNICA_INFORMARNIVELTECNOLOGICOPLANTIO");
      AjustaCampo(ovLBL_PotencialDeCompra, ovTXT_PotencialDeCompra, ovLL_PotencialDeCompra, "PLANTIO_EXIBIRPOTENCIALCOMPRA");
      AjustaCampo(ovLBL_ProdutividadePrevista, ovTXT_ProdutividadePrevista, ovLL_ProdutividadePrevista, "PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA");
      AjustaCampoVisibilidade(ovLL_Producao, "PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA");
      // This runs after AjustaCampo has set up the productivity field. AjustaCampo decided whether
      // the field is required from the field's Enabled state at that moment, before this call
      // changes it.
      AjustaBloqueio(ovTXT_ProdutividadePrevista, "PRODUTIVIDADEPRODUCAOPREVISTA");
      AjustaCampo(ovLBL_Stand, ovTXT_Stand, ovLL_Stand, "PLANTIO_EXIBIRSTAND");
      AjustaCampo(ovLBL_DataSemeadura, ovTXT_DataSemeadura, ovLL_DataSemeadura, "PLANTIO_EXIBIRDATASEMEADURA");
      AjustaCampo(ovLBL_EstadioFenologico, ovTXT_EstadioFenologico, ovLL_EstadioFenologico, "PLANTIO_EXIBIRESTADIO");
      AjustaCampo(ovLBL_SementePorMetro, ovTXT_SementesPorMetro, ovLL_SementePorMetro, "PLANTIO_EXIBIRSEMENTEPORMETRO");
      AjustaCampo(ovLBL_PlantasPorMetro, ovTXT_PlantasPorMetro, ovLL_PlantasPorMetro, "PLANTIO_EXIBIRPLANTASPORMETRO");
      AjustaCampo(ovLBL_DataFlorada, ovTXT_DataFlorada, ovLL_DataFlorada, "PLANTIO_EXIBIRFLORADA");
      AjustaCampo(ovLBL_Semeadura, ovTXT_Semeadura, ovLL_Semeadura, "PLANTIO_EXIBIRSEMEADURA");
      AjustaCampo(ovLBL_Espacamento, ovTXT_Espacamento, ovLL_Espacamento, "PLANTIO_EXIBIRESPACAMENTO");
      AjustaCampo(ovLBL_Observacao, ovTXT_Observacao, ovLL_Observacao, "PLANTIO_EXIBIROBSERVACAO");
      AjustaCampo(ovTV_Irrigado, ovTXT_Irrigado, ovLL_Irrigado, "PLANTIO_EXIBIRIRRIGADO");
      AjustaCampo(ovTV_PossuiSeguro, ovTXT_PossuiSeguro, ovLL_PossuiSeguro, "PLANTIO_EXIBIRPOSSUISEGURO");
      AjustaCampo(ovLBL_PrevisaoColheita, ovTXT_PrevisaoColheita, ovLL_PrevisaoColheita, "PLANTIO_EXIBIRPREVISAOCOLHEITA");
      // Planted area is left optional whatever the configuration says.
      ovTXT_AreaPlantio.attr_isRequired = false;
    }

    /// <summary>
    /// Reads every key the form and the report validation need in one pass. Each value comes from
    /// configRep, or from the default when no stored configuration exists. Dictionary.Add throws on
    /// a repeated key, so the list entries must stay distinct.
    /// </summary>
    private Dictionary<string, string> GetConfiguracoesCamposPlantio()
    {
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      foreach (string key in new List<string>()
      {
        DCConfiguracao.PLANTIO_CARACTERESMINIMOSOBSERVACAO,
        DCConfiguracao.PLANTIO_EXIBIRPLANOCULTIVO,
        DCConfiguracao.PLANTIO_EXIBIRTIPOPLANTIO,
        DCConfiguracao.PLANTIO_EXIBIRVARIEDADE,
        DCConfiguracao.PLANTIO_EXIBIRDATAINICIOTERMINO,
        DCConfiguracao.ASSISTENCIATECNICA_INFORMARNIVELTECNOLOGICOPLANTIO,
        DCConfiguracao.PLANTIO_EXIBIRPOTENCIALCOMPRA,
        DCConfiguracao.PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA,
        DCConfiguracao.PLANTIO_EXIBIRSTAND,
        DCConfiguracao.PLANTIO_EXIBIRDATASEMEADURA,
        DCConfiguracao.PLANTIO_EXIBIRESTADIO,
        DCConfiguracao.PLANTIO_EXIBIRSEMENTEPORMETRO,
        DCConfiguracao.PLANTIO_EXIBIRPLANTASPORMETRO,
        DCConfiguracao.PLANTIO_EXIBIRFLORADA,
        DCConfiguracao.PLANTIO_EXIBIRSEMEADURA,
        DCConfiguracao.PLANTIO_EXIBIRESPACAMENTO,
        DCConfiguracao.PLANTIO_EXIBIROBSERVACAO,
        DCConfiguracao.PLANTIO_EXIBIRIMAGEM,
        DCConfiguracao.PLANTIO_EXIBIRPREVISAOCOLHEITA,
        DCConfiguracao.PLANTIO_EXIBIRIRRIGADO,
        DCConfiguracao.PLANTIO_EXIBIRPOSSUISEGURO,
        DCConfiguracao.PLANTIO_EXIBICAO_IMAGEMQTDMINIMA,
        DCConfiguracao.PRODUTIVIDADEPRODUCAOPREVISTA
      })
      {
        // The switch compares the key with literal texts. A key whose text matches no case keeps
        // an empty default, and AjustaCampo and AjustaBloqueio leave the field unchanged for an
        // empty value.
        string defalutValue = string.Empty;
        switch (key)
        {
          case "PLANTIO_CARACTERESMINIMOSOBSERVACAO":
          case "PLANTIO_EXIBICAO_IMAGEMQTDMINIMA":
            defalutValue = "0";
            break;
          case "PLANTIO_EXIBIRPLANOCULTIVO":
          case "PLANTIO_EXIBIRTIPOPLANTIO":
          case "PLANTIO_EXIBIRVARIEDADE":
            defalutValue = "0";
            break;
          case "PLANTIO_EXIBIRDATAINICIOTERMINO":
          case "PLANTIO_EXIBIRNIVELTECNOLOGICO":
          case "PLANTIO_EXIBIRPOTENCIALCOMPRA":
          case "PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA":
          case "PRODUTIVIDADEPRODUCAOPREVISTA":
          case "PLANTIO_EXIBIROBSERVACAO":
          case "PLANTIO_EXIBIRSTAND":
          case "PLANTIO_EXIBIRDATASEMEADURA":
          case "PLANTIO_EXIBIRESTADIO":
          case "PLANTIO_EXIBIRSEMENTEPORMETRO":
          case "PLANTIO_EXIBIRPLANTASPORMETRO":
          case "PLANTIO_EXIBIRFLORADA":
          case "PLANTIO_EXIBIRSEMEADURA":
          case "PLANTIO_EXIBIRESPACAMENTO":
          case "PLANTIO_EXIBIRIMAGEM":
          case "PLANTIO_EXIBIRPREVISAOCOLHEITA":
          case "PLANTIO_EXIBIRIRRIGADO":
          case "PLANTIO_EXIBIRPOSSUISEGURO":
            defalutValue = "0";
            break;
        }
        string valor = configRep.GetConfiguracao(key)?.valor ?? defalutValue;
        dictionary.Add(key, valor);
      }
      return dictionary;
    }

    /// <summary>
    /// Setting "0" shows the field as optional, "1" shows it and makes it required when it is
    /// enabled, and "2" hides it and clears the requirement. Any other value leaves the field as it
    /// is.
    /// </summary>
    private void AjustaCampo(
      TextView ovLBL,
      CustomFormEditText ovTXT,
      LinearLayout ovLL,
      string keyExibicao)
    {
      string str = this.BuscarConfiguracao(keyExibicao);
      switch (str)
      {
        case "0":
          ovLL.Visibility = ViewStates.Visible;
          ovTXT.attr_isRequired = false;
          break;
        case "1":
          ovLL.Visibility = ViewStates.Visible;
          // A disabled field is shown but is never made required, and its label gets no asterisk.
          if (!ovTXT.Enabled)
            break;
          ovTXT.attr_isRequired = true;
          // The check for an asterisk keeps repeated calls from appending " *" more than once.
          if (ovLBL.Text.Contains("*"))
            break;
          ovLBL.Text += " *";
          break;
        case "2":
          ovLL.Visibility = ViewStates.Gone;
          ovTXT.attr_isRequired = false;
          break;
      }
    }

    /// <summary>
    /// This sets only layout visibility: "0" and "1" both show the layout and "2" hides it. Other
    /// values change nothing.
    /// </summary>
    private void AjustaCampoVisibilidade(LinearLayout ovLL, string keyExibicao)
    {
      string str = this.BuscarConfiguracao(keyExibicao);
      switch (str)
      {
        case "0":
          ovLL.Visibility = ViewStates.Visible;
          break;
        case "1":
          ovLL.Visibility = ViewStates.Visible;
          break;
        case "2":
          ovLL.Visibility = ViewStates.Gone;
          break;
      }
    }

    /// <summary>
    /// Setting "0" enables the field and "1" disables it. This method reads Configuracoes without
    /// the lazy load, so BuscarConfiguracao must have run earlier.
    /// </summary>
    private void AjustaBloqueio(CustomFormEditText ovTXT, string keyExibicao)
    {
      string str = this.Configuracoes[keyExibicao];
      switch (str)
      {
        case "0":
          ovTXT.Enabled = true;
          break;
        case "1":
          ovTXT.Enabled = false;
          break;
      }
    }

    /// <summary>
    /// The length check applies only when the observation setting is "1". For example, with a
    /// minimum of 10 and an observation of 7 characters, a message naming 10 is shown and the
    /// method returns false.
    /// </summary>
    private bool ValidaObservacao()
    {
      // ToInt yields a nullable value, so a value that cannot be read counts as a minimum of 0.
      int qtdMinima = this.BuscarConfiguracao("PLANTIO_CARACTERESMINIMOSOBSERVACAO").ToInt().GetValueOrDefault();
      if (this.BuscarConfiguracao("PLANTIO_EXIBIROBSERVACAO") == "1" && ovTXT_Observacao.Length() < qtdMinima)
      {
        DCUtils.MostraMensagem(string.Format("{0} {1}", (object) TZ.MSG_CARACTERES_MINIMOS_OBSERVACAO_E(), (object) qtdMinima), DCMessagePosition.Top);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Images are counted only for a saved planting that has an idPlantio. Otherwise the list is
    /// empty. Setting "2" skips every check below.
    /// </summary>
    public bool ValidaImagem()
    {
      List<PlantioColheitaImagem> plantioColheitaImagemList = this.plantio == null || !this.plantio.idPlantio.HasValue ? new List<PlantioColheitaImagem>() : new PlantioColheitaImagemBO().GetListPorPlantioColheita(this.plantio.idPlantio.Value, true);
      if (this.BuscarConfiguracao("PLANTIO_EXIBIRIMAGEM") == "1" || this.BuscarConfiguracao("PLANTIO_EXIBIRIMAGEM") == "0")
      {
        int qtdMinimaImagens = Convert.ToInt32(this.BuscarConfiguracao("PLANTIO_EXIBICAO_IMAGEMQTDMINIMA"));
        // With "1", the minimum always applies. With "0", it applies only once an image exists.
        // For example, with "0" and a minimum of 3, zero images pass and two images fail.
        if (this.BuscarConfiguracao("PLANTIO_EXIBIRIMAGEM") == "0" && plantioColheitaImagemList.Count > 0 || this.BuscarConfiguracao("PLANTIO_EXIBIRIMAGEM") == "1")
        {
          int count = plantioColheitaImagemList.Count;
          int qtdMinResultados = qtdMinimaImagens;
          if (count < qtdMinResultados)
          {
            DCUtils.MostraMensagem(string.Format(TZ.MSG_PLANTIO_NUM_MIN_IMG(), (object) qtdMinimaImagens), DCMessagePosition.Top);
            return false;
          }
        }
        // More than 7 images is rejected for both "0" and "1".
        if (plantioColheitaImagemList.Count > 7)
        {
          DCUtils.MostraMensagem(TZ.MSG_PLANTIO_NUM_MAX_IMG(), DCMessagePosition.Top);
          return false;
        }
      }
      // With "1", at least one image is required even when the configured minimum is 0.
      if (this.BuscarConfiguracao("PLANTIO_EXIBIRIMAGEM") == "1" && (plantioColheitaImagemList == null || plantioColheitaImagemList.Count < 1))
      {
        DCUtils.MostraMensagem(string.Empty, TZ.MSG_AVISTORIADEVEPOSSUIRAOMENOSUMAIMAGEM(), DCMessagePosition.Top);
        return false;
      }
      return true;
    }
  }
}
