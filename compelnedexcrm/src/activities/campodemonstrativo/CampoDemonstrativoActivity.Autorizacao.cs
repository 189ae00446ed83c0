/*
 * These handlers drive the authorization part of the demonstration field screen. Picking an item
 * in the partner autocomplete reloads the property and fills area, address, phone and city.
 * Picking a crop season fills cycle and spacing and resets the technological level.
 * GeraAutorizacao builds an image-use authorization PDF from the partner, its local, city, state
 * and branch, then opens it in an external viewer. The handlers share the selection fields and the
 * controller's CampoDemonstrativo. Both the season pick and the season reset clear the product
 * list when the configurator's package level is not NI.
 */
using CRM.DAO.SQLite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using CRM.DAO;
using CRM.Regras.regras;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.cm.geral;
using Android.Support.V4.Content;
using com.pelnedex.crm.activities.relatorio;
using Android.Support.V4.App;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.produto;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using Android.Provider;
using HtmlAgilityPack;
using Drarator.Commom;
using Msg = com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public partial class CampoDemonstrativoActivity : CRMActivity
    {
        /// <summary>
        /// Runs when a property is picked. The item is cast to Propriedade and shown in the field
        /// at once, and the remaining fields fill in after each awaited lookup completes.
        /// </summary>
        private async void ovAUT_Parceiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e1)
        {
            PropriedadeSelecionado = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Propriedade>(e1.Parent.GetItemAtPosition(e1.Position));
            ((EditText)sender).Text = PropriedadeSelecionado.descricao;

            // A null ParceiroSelecionado is sent as partner id -1, and the chosen property id
            // narrows the search to that record.
            var lst = await new PropriedadeBO().GetListPorParceiroAsync(
                idParceiro: this.ParceiroSelecionado?.IDParceiro ?? -1, // Parceiro
                idPropriedade: PropriedadeSelecionado.IDPropriedade, // Id da Propriedade, caso seja feito a pesquisa com especifico
                somenteAtivos: true,
                apenasPropriedade: true,
                apenasArrendamentos: true,
                carregarArrendamentos: true,
                idUnidadeFederativa: -1,
                carregarLocal: true
            );

            // The list is reloaded for the chosen property, and the first match replaces the item
            // taken from the adapter so that area, local and city come from the full record. An
            // empty result keeps the item taken from the adapter.
            PropriedadeSelecionado = lst.FirstOrDefault() ?? PropriedadeSelecionado;

            // A null areaTotal leaves the field empty. Otherwise N2 gives two decimals with group
            // separators in the current culture, so 1234.5 prints as 1,234.50 under an English
            // culture.
            ovTXT_AreaTotal.Text = PropriedadeSelecionado.areaTotal?.ToString("N2") ?? "";

            // A null IDLocal becomes -1, and the lookup may return null, which is why address and
            // phone fall back to empty text.
            var local = await new LocalBO().GetAsync(PropriedadeSelecionado.IDLocal ?? -1, true, false);
            ovTXT_Endereco.Text = local?.Endereco ?? "";
            ovTXT_Telefone.Text = local?.Telefone ?? "";

            // Unlike the other lookups, the city is fetched synchronously, and its Descricao is
            // read without a null check.
            CidadeSelecionada = new CidadeBO().Get(PropriedadeSelecionado.IDCidade, true);
            ovTXT_Cidade.Text = CidadeSelecionada.Descricao;

            // The partner-authorization menu action appears only after a property has been chosen,
            // so iMenu must already exist here.
            iMenu.FindItem(Resource.Id.action_gerirAutorizacaoParceiro).SetVisible(true);
        }

        /// <summary>
        /// Draws the document top to bottom. pdf.PosicaoY is a vertical pointer moved by
        /// AvancaPonteiro, so the order of the drawing calls sets the layout.
        /// </summary>
        private async void GeraAutorizacao(Object sender)
        {
            // The timestamp runs from day down to second, so each generation within a different
            // second gets its own file name.
            var nomeArquivo = "AutorizacaoDeDivulgacao_" + Contexto.Instance.DataHoraAtual.ToString("dd-MM-yyyy_HH-mm-ss") + ".pdf";
            var titulo = "Autorização de Divulgação de Resultados";

            var pdf = new reportPDF(nomeArquivo, 75f, 75f, 30f, 30f);
            pdf.IniciaPDFSemCabecalho("");

            // The company logo is used first. The group's configured report logo is the fallback,
            // and only when exactly one is found.
            var empresa = new EmpresaBO().GetLogoEmpresa(Contexto.Instance.ContextoSessao.IDEmpresa);
            if (empresa != null && empresa.LogoEmpresa != null)
            {
                var posicaoLogo = 0;
                pdf.AdicionaLogo(empresa.LogoEmpresa, ref posicaoLogo);
            }
            else
            {
                var logos = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());
                if (logos != null && logos.Count == 1)
                {
                    var posicaoLogo = 0;
                    pdf.AdicionaLogo(logos[0].logo, ref posicaoLogo);
                }
            }

            pdf.AvancaPonteiro(20f, false);
            pdf.AdicionaTextoXY(titulo, 222.5f, pdf.PosicaoY, true, 1, 16);
            pdf.AvancaPonteiro(60f, false);

            var parceiro = CampoDemonstrativoController.CampoDemonstrativo.ParceiroEntidade;
            // The partner's loaded local is used first. Otherwise it is looked up by
            // idLocalPadrao, then idLocal, and -1 when both are null.
            var local = parceiro.LocalEntidade
                        ?? await new LocalBO().GetAsync(parceiro.idLocalPadrao ?? parceiro.idLocal ?? -1, true, false);

            var cidade = await new CidadeBO().GetAsync(local?.IDCidade ?? -1, true);

            var pessoaFisica = parceiro.pessoaFisica;
            // RG and CPF clauses are appended only when present, giving "Name, portador do RG nº
            // X, inscrito no CPF/MF sob o nº Y".
            var identificacao = CampoDemonstrativoController.CampoDemonstrativo.ParceiroEntidade.nome;
            if (!string.IsNullOrEmpty(pessoaFisica?.rg))
            {
                identificacao += ", portador do RG nº " + pessoaFisica.rg;
            }
            if (!string.IsNullOrEmpty(pessoaFisica?.cpf))
            {
                identificacao += ", inscrito no CPF/MF sob o nº " + pessoaFisica.cpf;
            }

            // endereco collects street, district, CEP and city/UF for the declaration. cidadeUf
            // keeps only city/UF for the place line before the date.
            var endereco = local?.Endereco ?? "";
            var cidadeUf = string.Empty;
            if (!string.IsNullOrEmpty(local?.Bairro))
            {
                endereco += " – Bairro " + local?.Bairro;
            }
            if (!string.IsNullOrEmpty(local?.CEP))
            {
                endereco += ", CEP " + local?.CEP;
            }
            if (cidade != null && !string.IsNullOrEmpty(cidade.Descricao))
            {
                endereco += ", " + cidade.Descricao;
                cidadeUf += cidade.Descricao;

                var unidadeFederativa = await new UnidadeFederativaBO().GetAsync(cidade.IDUnidadeFederativa);
                if (!string.IsNullOrEmpty(unidadeFederativa?.Sigla))
                {
                    endereco += "/" + unidadeFederativa.Sigla;
                    cidadeUf += "/" + unidadeFederativa.Sigla;
                }
            }

            var residencia = ", residente e domiciliado em " + endereco;

            var campoDemonstrativo = CampoDemonstrativoController.CampoDemonstrativo;
            campoDemonstrativo.FilialEntidade = new FilialBO().Get(campoDemonstrativo.IDFilial, true);

            // Keeps only the digits and forces exactly 14, truncating or right-padding with zeros,
            // then applies the mask. For example, "12.345.678/0001-9" becomes 1234567800019, is
            // padded to 12345678000190, and is printed as 12.345.678/0001-90.
            var cnpj = Regex.Replace(campoDemonstrativo.FilialEntidade.LocalEntidade.CNPJ, "[^0-9]", "").Trim();
            if (cnpj.Length > 14)
            {
                cnpj = cnpj.Substring(0, 14);
            }
            else if (cnpj.Length < 14)
            {
                cnpj += new string('0', 14 - cnpj.Length);
            }
            cnpj = cnpj.Substring(0, 2) + "." + cnpj.Substring(2, 3) + "." + cnpj.Substring(5, 3) + "/" + cnpj.Substring(8, 4) + "-" + cnpj.Substring(12, 2);

            // The <b> tags mark bold runs. The editable-font text box receives both a regular and
            // a bold font name. The text closes with city/UF and the current date as a long date
            // string.
            var texto = "Eu, " + identificacao + residencia
                        + " <b>AUTORIZO</b> a <b>" + campoDemonstrativo.FilialEntidade.nomeEmpresa + TZ.TXT_SOB_CNPJ(cnpj)
                        + "</b> usar minha imagem para fins comerciais, podendo para tanto, fotografar, filmar e utilizar demais recursos visuais para uso publicitário em qualquer meio de comunicação, seja impressa ou digital, em qualquer tipo de material impresso, como folder, banners, cartazes, etc, compreendendo esta autorização por tempo indeterminado e sem qualquer ônus para a autorizada.\r\n\r\nPor esta ser a expressão da minha vontade, declaro que autorizo, a título gratuito, o uso da imagem acima descrito, em todo território nacional e no exterior, em todas as suas modalidades e sem limite de tempo ou número de utilizações, bem como que nada terei a reclamar a título de direitos conexos a minha imagem e voz ou qualquer outro.\r\n\r\n\r\n\r\n"
                        + cidadeUf + ", " + Contexto.Instance.DataHoraAtual.ToLongDateString() + ".";

            // The text is measured at the same width and 10-point Times-Roman used for the box, so
            // the box height fits the wrapped text plus 20 points of padding.
            var tamanhoTexto = TextMeter.MeasureTextSize(texto, pdf.LarguraUtildaPagina - 40f, 10d, "Times-Roman");
            var alturaTexto = tamanhoTexto.Height + 20;
            pdf.AdicionaCaixaDeTextoXYFonteEditavel(texto, 0f, pdf.PosicaoY, pdf.LarguraUtildaPagina - 40f, alturaTexto, "Times-Roman", "Times-Bold", 10f, 0);
            pdf.AvancaPonteiro(60f, false);

            // Two signature columns are drawn at x 0 and 245. The lines sit 15 points above the
            // pointer, with the partner's name under the left line and the responsible party under
            // the right one.
            pdf.AdicionaAssinatura(CampoDemonstrativoController.CampoDemonstrativo.Assinatura, pdf.PosicaoY, 40f);
            pdf.AdicionaTextoXY("_________________________________", 0f, pdf.PosicaoY - 15f, 200f, 20f, new PDFFont(this, PDFFontFamily.Arial, 9f, false));
            pdf.AdicionaTextoXY(CampoDemonstrativoController.CampoDemonstrativo.ParceiroEntidade.nome, 0f, pdf.PosicaoY, 200f, 20f, new PDFFont(this, PDFFontFamily.Arial, 9f, false));
            pdf.AdicionaTextoXY("_________________________________", 245f, pdf.PosicaoY - 15f, 200f, 20f, new PDFFont(this, PDFFontFamily.Arial, 9f, false));
            pdf.AdicionaTextoXY("(reconhecer firma)", 0f, pdf.PosicaoY + 10f, 200f, 20f, new PDFFont(this, PDFFontFamily.Arial, 9f, false));

            // This branch comes from the session's IDFilial rather than the demonstration field's
            // IDFilial. Its CNPJ goes on a new line only when LocalEntidade is loaded.
            var filial = await new FilialBO().GetAsync(Contexto.Instance.IDFilial, true);
            var cnpjFilial = filial.LocalEntidade != null ? "\n" + DCUtils.FormatCNPJ(filial.LocalEntidade.CNPJ) : string.Empty;
            pdf.AdicionaTextoXY(TZ.TXT_RESPONSAVEL() + " (" + Contexto.Instance.empresaNome + ")" + cnpjFilial, 245f, pdf.PosicaoY, 200f, 20f, new PDFFont(this, PDFFontFamily.Arial, 9f, false));

            // An exception from finishing the PDF or from starting the viewer intent ends in the
            // same no-viewer message.
            try
            {
                StartActivity(GetIntentPDF(pdf.TerminaPDF()));
            }
            catch (Exception)
            {
                DCUtils.MostraMensagem(string.Empty, "Nenhuma aplicação disponível para visualizar PDF", DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Runs when a crop season is picked. It stores the season, shows its description, then
        /// fills the fields that depend on it.
        /// </summary>
        private async void ovAUT_Safra_ItemClick(object sender, AdapterView.ItemClickEventArgs e1)
        {
            SafraSelecionada = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Safra>(e1.Parent.GetItemAtPosition(e1.Position));
            ((EditText)sender).Text = SafraSelecionada.Descricao;

            var cultura = await new CulturaBO().GetAsync(SafraSelecionada.IDCultura, true);
            // The cycle comes from the culture's default variety. A missing variety leaves the
            // field without text.
            ovTXT_Ciclo.Text = (await new VariedadeBO().GetPadraoPorCulturaAsync(cultura.IDCultura))?.Ciclo.ToString();

            ovTXT_Espacamento.Text = SafraSelecionada.SiglaUnidMedEspacamento;

            VerificarCultivar(null, null, false);
            // The technological level depends on the season, so any earlier choice is cleared
            // here.
            PotencialniveltecnologicoSelecionado = null;
            ovTXT_PotencialNivelTecnologico.Text = String.Empty;
            // The product list is emptied and the level field enabled only when a configurator
            // exists and its package level is not NI.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico != ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.NI)
            {
                CampoDemonstrativoController.CampoDemonstrativo.ListaProduto = new List<CampoDemonstrativoProduto>();
                ovTXT_PotencialNivelTecnologico.Enabled = true;
            }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test done by upper-casing both sides. An empty
        /// filter returns every available season.
        /// </summary>
        private IList ovTXT_Safra_GetObjectsToFilter(String descricao)
        {
            return listaSafrasDisponiveis.Where(s => s.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();
        }

        /// <summary>
        /// Clears the season and every field derived from it, applying the same conditional
        /// product-list reset as a new season pick.
        /// </summary>
        private void ovTXT_Safra_ChangeText(object sender, EventArgs e)
        {
            SafraSelecionada = null;
            ovTXT_Safra.Text = "";
            ovTXT_Ciclo.Text = "";
            ovTXT_Espacamento.Text = "";
            PotencialniveltecnologicoSelecionado = null;
            ovTXT_PotencialNivelTecnologico.Text = String.Empty;
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico != ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.NI)
            {
                CampoDemonstrativoController.CampoDemonstrativo.ListaProduto = new List<CampoDemonstrativoProduto>();
                ovTXT_PotencialNivelTecnologico.Enabled = true;
            }
        }
    }
}
