/*
 * Checks the configured mandatory extra fields before a closing, sets up the region field from
 * configuration, and handles the pick lists and selection events of the demonstrative-field
 * screen. Most steps read or write CampoDemonstrativoController.CampoDemonstrativo and
 * ConfiguradorCampoDemonstrativo. They also share the activity's selection fields
 * ParceiroSelecionado, PropriedadeSelecionado, PotencialniveltecnologicoSelecionado and
 * ResultadoFinalSelecionado. Picking a technology level rebuilds the record's product list from
 * that level's input package. Picking a property fills area, address and phone and shows the
 * coordinate menu action; starting a new property clears them again. Because of that, iMenu must
 * exist before the property handlers run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;
using Android.Graphics.Drawables;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    // The [Activity] attribute of this class is on CampoDemonstrativoActivity.cs (it stood on both pieces).
    public partial class CampoDemonstrativoActivity : CRMActivity
    {
        //Propriedades Adicionais
        #region Configuração - Layout dos campos

        private Boolean ValidarCamposAdicionaisObrigatoriosNoFechamento()
        {
            // The checks run in a fixed order and stop at the first mandatory field that is empty,
            // so the user is told about one field at a time. A field is checked only when its
            // configuration entry exists and is marked Obrigatorio; a null entry or any other
            // setting skips it. The message joins the "fill in the field" text with
            // NomenclaturaCampo when that is set, or else the default translated label. For
            // example, a mandatory planting date with an empty NomenclaturaCampo and no
            // DataPlantio shows the message plus TXT_DATA_PLANTIO and returns false.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                if (!CampoDemonstrativoController.CampoDemonstrativo.DataPlantio.HasValue)
                {
                    DCUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio.NomenclaturaCampo) ? CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio.NomenclaturaCampo : TZ.TXT_DATA_PLANTIO()));
                    return false;
                }
            }

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                if (!CampoDemonstrativoController.CampoDemonstrativo.DataColheita.HasValue)
                {

                    DCUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita.NomenclaturaCampo) ? CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita.NomenclaturaCampo : TZ.TXT_DATA_COLHEITA()));
                    return false;
                }
            }

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                if (!CampoDemonstrativoController.CampoDemonstrativo.DataInicioTratamento.HasValue)
                {
                    DCUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento.NomenclaturaCampo) ? CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento.NomenclaturaCampo : TZ.TXT_DATA_INICIO_TRATAMENTO()));
                    return false;
                }
            }

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                if (!CampoDemonstrativoController.CampoDemonstrativo.ProdutividadeProdutos.HasValue)
                {
                    DCUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + (!string.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos.NomenclaturaCampo) ? CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos.NomenclaturaCampo : TZ.TXT_PRODUTIVIDADE_PRODUTOS()));
                    return false;
                }

            }
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                if (!CampoDemonstrativoController.CampoDemonstrativo.ProdutividadeConcorrente.HasValue)
                {
                    DCUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + (!string.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente.NomenclaturaCampo) ? CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente.NomenclaturaCampo : TZ.TXT_PRODUTIVIDADE_CONCORRENTES()));
                    return false;
                }

            }

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                if (!CampoDemonstrativoController.CampoDemonstrativo.IDUnidadeMedida.HasValue)
                {
                    DCUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + (!string.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.NomenclaturaCampo) ? CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.NomenclaturaCampo : TZ.MENU_UNIDADE_DE_MEDIDA()));
                    return false;
                }
            }

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                // A final result counts as missing both when it has no value and when it holds
                // Indefinido, so choosing Indefinido does not satisfy the rule.
                if (!CampoDemonstrativoController.CampoDemonstrativo.ResultadoFinal.HasValue || CampoDemonstrativoController.CampoDemonstrativo.ResultadoFinal == CampoDemonstrativoResultadoFinal.Indefinido)
                {
                    DCUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + (!string.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.NomenclaturaCampo) ? CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.NomenclaturaCampo : TZ.TXT_RESULTADO_FINAL()));
                    return false;
                }
            }
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                // IsNullOrEmpty treats only null or "" as missing, so an observation made only of
                // spaces passes.
                if (String.IsNullOrEmpty(CampoDemonstrativoController.CampoDemonstrativo.ObservacaoResultado))
                {

                    DCUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado.NomenclaturaCampo) ? CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado.NomenclaturaCampo : TZ.TXT_OBSERVACAO_RESULTADO()));
                    return false;
                }
            }



            // Reached only when every mandatory field that the configuration lists has a value,
            // which lets the closing go on.
            return true;
        }
        #endregion

     

        //Região
        #region Regiao
        private void VerificarRegiao()
        {
            // Maps the region setting onto the field's required flag and the visibility of its
            // layout. Oculto also clears the required flag, so a hidden field cannot block
            // validation. A value outside the three cases leaves both views as they were.
            switch (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.Regiao)
            {
                case ConfiguradorCampoDemonstrativoRegiaoEnum.Obrigatorio:
                    {
                        ovTXT_Regiao.attr_isRequired = true;
                        ovLL_Regiao.Visibility = ViewStates.Visible;
                        break;
                    }
                case ConfiguradorCampoDemonstrativoRegiaoEnum.Opcional:
                    {
                        ovTXT_Regiao.attr_isRequired = false;
                        ovLL_Regiao.Visibility = ViewStates.Visible;
                        break;
                    }
                case ConfiguradorCampoDemonstrativoRegiaoEnum.Oculto:
                    {
                        ovLL_Regiao.Visibility = ViewStates.Gone;
                        ovTXT_Regiao.attr_isRequired = false;
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion
    
        #region PotencialNivelTecnologico
        void ovTXT_PotencialNivelTecnologico_ItemClick(object s1, AdapterView.ItemClickEventArgs e1)
        {
            // The tapped adapter item is cast to a technology level, and its name is shown in the
            // text field.
            PotencialniveltecnologicoSelecionado = ObjectTypeHelper.Cast<Potencialniveltecnologico>(e1.Parent.GetItemAtPosition(e1.Position));
            ovTXT_PotencialNivelTecnologico.Text = PotencialniveltecnologicoSelecionado.Nome;
            var idpotencialniveltecnologico = PotencialniveltecnologicoSelecionado?.idpotencialniveltecnologico;
            // With no level id the product list is reset to empty instead of keeping the products
            // of an earlier choice.
            if (idpotencialniveltecnologico != null)
            {
                List<CampoDemonstrativoProduto> ingredientes = new List<CampoDemonstrativoProduto>();
                PotencialniveltecnologicoBO apb = new PotencialniveltecnologicoBO();
                // Each input of the chosen level's package becomes one CampoDemonstrativoProduto.
                // The product comes from the package's idproduto, the dose from its Quantidade,
                // and the unit of measure from the product's own unit.
                foreach (var pacoteInsumos in apb.GetInsumos(PotencialniveltecnologicoSelecionado.idpotencialniveltecnologico))
                {
                    CampoDemonstrativoProduto ingrediente = new CampoDemonstrativoProduto()
                    {
                        IDProduto = Convert.ToInt64(pacoteInsumos.idproduto)
                    };
                    ingrediente.ProdutoEntidade = new ProdutoBO().Get((long)(ingrediente.IDProduto), true);
                    ingrediente.IDPotencialNivelTecnologico = PotencialniveltecnologicoSelecionado.idpotencialniveltecnologico;
                    ingrediente.PotencialNivelTecnologicoEntidade = new PotencialniveltecnologicoBO().Get(PotencialniveltecnologicoSelecionado.idpotencialniveltecnologico);
                    ingrediente.Dose = pacoteInsumos.Quantidade;
                    ingrediente.IDUnidadeDeMedida = ingrediente.ProdutoEntidade.IDUnidadeDeMedida;
                    ingrediente.UnidadeDeMedidaEntidade = new UnidadeDeMedidaBO().Get((long)(ingrediente.IDUnidadeDeMedida));
                    // The area is read from the typed area text at the moment of selection,
                    // falling back to 0 when ToDecimal yields null. Changing the area later does
                    // not update products already built here.
                    ingrediente.Area = ovTXT_AreaCampoDemonstrativo.Text.ToDecimal() ?? 0;
                    ingredientes.Add(ingrediente);
                }
                // Replaces the whole product list, so products picked earlier are dropped, not
                // merged.
                CampoDemonstrativoController.CampoDemonstrativo.ListaProduto = ingredientes;
            }
            else
            {
                CampoDemonstrativoController.CampoDemonstrativo.ListaProduto = new List<CampoDemonstrativoProduto>();
            }
        }
        #endregion
        #region Contato
        /// <summary>
        /// Lists the contacts of the selected partner whose upper-cased name contains the
        /// upper-cased typed text.
        /// </summary>
        private IList GetMultiContato(string descricao)
        {
            // Blocks on the async lookup through Result and uses partner id -1 when no partner is
            // selected. Matching compares upper-cased text, so typing "jo" finds "João Silva".
            return new ContatoBO().GetListByParceiroAsync(ParceiroSelecionado?.IDParceiro ?? -1).Result.Where(c => c.nome.ToUpper().Contains(descricao.ToUpper())).ToList();
        }
        /// <summary>
        /// Unlike the synchronous version, this returns every contact of the selected partner and
        /// ignores descricao.
        /// </summary>
        public async Task<List<CRM.Entidades.entidades.Contato>> GetMultiContatoAsync(string descricao)
        {
            return await new ContatoBO().GetListByParceiroAsync(ParceiroSelecionado?.IDParceiro ?? -1);

        }
        #endregion
        #region Propriedade    
        /// <summary>
        /// Runs as an async void event handler, so the UI fields below are filled only after both
        /// lookups finish.
        /// </summary>
        async void ovTXT_PropriedadeRural_ItemClick(object s1, AdapterView.ItemClickEventArgs e1)
        {
            PropriedadeSelecionado = ObjectTypeHelper.Cast<Propriedade>(e1.Parent.GetItemAtPosition(e1.Position));
            // A property without a sync date gets the current time.
            if (PropriedadeSelecionado.DataSync == null)
            {
                PropriedadeSelecionado.DataSync = DateTime.Now;
            }

            ovTXT_PropriedadeRural.Text = PropriedadeSelecionado.Nome;
            // When the property has no Local, id -1 is passed to the local and pivot lookups.
            var localSelecionado = await new PropriedadeBO().GetLocalAsync(PropriedadeSelecionado.Local?.IDLocal ?? -1);
            var listaPivo = await new PivoBO().GetListPorLocalAsync(PropriedadeSelecionado?.Local?.IDLocal ?? -1, proprio: true);
            // Pivot types are matched by their exact names, and only the first pivot of each type
            // is used.
            var areaCentral = listaPivo.Where(i => i.Pivotipo.Nome == "Centrais - Área efetiva 85%").FirstOrDefault();
            var areaCorrigida = listaPivo.Where(i => i.Pivotipo.Nome == "Centrais - Área efetiva 98%").FirstOrDefault();
            if (localSelecionado != null)
            {
                // The pivot fields are written only when at least one of the two pivot types is
                // found; otherwise they keep what they showed before. A missing corrected-area
                // pivot shows "", because null concatenated with "" gives "".
                if (areaCentral != null || areaCorrigida != null)
                {
                    ovTXT_AreaCorrigida.Text = areaCorrigida?.Area + "";
                    ovTXT_CentralPivo.Text = areaCentral?.Nome;
                }
                // The address and phone are filled only when the local record carries its own
                // Local; otherwise they are set to "".
                ovTXT_AreaTotal.Text = localSelecionado.Area + "";
                var logradouro = localSelecionado.Local != null ? localSelecionado.Local.Logradouro : "";
                ovTXT_Endereco.Text = localSelecionado.Local != null ? logradouro : "";
                ovTXT_Telefone.Text = localSelecionado.Local != null ? localSelecionado.Local.Telefone1 : "";
            }

            // The coordinate action is made visible once a property is chosen;
            // ovTXT_PropriedadeRural_NewItem hides it again.
            iMenu.FindItem(Resource.Id.ActionPropriedadeCoordenada).SetVisible(true);
        }
        private async Task<List<Propriedade>> GetPropriedadesAsync()
        {
            return await new PropriedadeBO().GetListPorParceiroAsync(ParceiroSelecionado?.IDParceiro ?? -1, null, true, true, true, true, -1, true);
        }
        public IList GetMultiPropriedade(string descricao)
        {
            // This is the synchronous property search. It matches the typed text against
            // DescricaoLocal, ignoring case, for the selected partner, or for id -1 when no
            // partner is selected.
            return new PropriedadeBO().GetListPorParceiro(ParceiroSelecionado?.IDParceiro ?? -1).Where(p => p.DescricaoLocal.ToUpper().Contains(descricao.ToUpper())).ToList();
        }
        #endregion

        #region Events

        void ovTXT_PropriedadeRural_NewItem(object sender, EventArgs ev)
        {
            // Clears the property selection and the fields filled on selection. The corrected-area
            // and central-pivot fields are left untouched.
            ovTXT_PropriedadeRural.Text = "";
            PropriedadeSelecionado = null;
            ovTXT_AreaTotal.Text = "";
            ovTXT_Endereco.Text = "";
            ovTXT_Telefone.Text = "";
            iMenu.FindItem(Resource.Id.ActionPropriedadeCoordenada).SetVisible(false);
        }
        #endregion

        #region ResultadoFinal
        public IList GetMultiResultadoFinal(string descricao)
        {
            // Builds the result options from the enum list and orders them by Chave, cast to
            // object for the ordering. It keeps those whose Valor contains the typed text,
            // compared in lower case.
            return CRM.Entidades.DCUtils.GetListEnum<CampoDemonstrativoResultadoFinal>(true)
                .OrderBy(c => (object)c.Chave)
                .Where(x => x.Valor.ToString().ToLower().Contains(descricao.ToLower())).ToList();
        }
        #endregion

        #region ResultadoFinal
        public IList OnEditResultadoFinal(object sender, CancelEventArgs cancel)
        {
            // The dialog does not block, so null is returned at once. "Sim" clears the selected
            // result and empties the sender's text, while "Não" leaves both as they were.
            new AlertDialog.Builder(this).SetTitle("Deseja alterar o resultado?").SetPositiveButton("Sim", (ev, ar) =>
            {
                ResultadoFinalSelecionado = null;
                ((EditText)sender).Text = "";
            }).SetNegativeButton("Não", (ev, ar) => { }).Show();
            return null;
        }
        void ovTXT_ResultadoFinal_ItemClick(object s1, AdapterView.ItemClickEventArgs e1)
        {
            // The item's Chave is converted to an int and cast to the enum, so a Chave of "2"
            // selects the member with value 2. The field then shows that member's description
            // text.
            ResultadoFinalSelecionado = (CampoDemonstrativoResultadoFinal)Convert.ToInt32(ObjectTypeHelper.Cast<EntidadeGenerica>(e1.Parent.GetItemAtPosition(e1.Position)).Chave);
            ((EditText)s1).Text = ((CampoDemonstrativoResultadoFinal)ResultadoFinalSelecionado).GetEnumDescription();
        }
        #endregion
    }
}
