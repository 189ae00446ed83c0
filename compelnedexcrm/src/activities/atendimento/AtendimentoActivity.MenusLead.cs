/*
 * Sets which options-menu items the attendance screen shows, and lets the user replace the
 * attendance's stored GPS point with the device's current position. OcultarMenusLead takes the
 * activity's menu and a flag: true hides almost every item, false shows each one only when the
 * user holds its permission. GetPermissaoRebanho supplies the visibility of one of those items.
 * AtualizaPontoAtendimento reads the shared CRM_GPS coordinates and, once the user confirms,
 * writes them into RegraAtendimento.atendimento and hides a location item through the class's menu
 * field.
 */
using System;
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using OsmSharp.Math.Geo;
using CRM.Regras.regras;
using Android.Support.V4.App;

namespace com.pelnedex.crm.activities.atendimento
{
    public partial class AtendimentoActivity : CRMActivity
    {
        /// <summary>
        /// Every id looked up here is expected to exist in the inflated menu, because each FindItem
        /// result is used at once without a check. The two branches set the same items, so a new
        /// menu item needs a line in both to stay consistent.
        /// </summary>
        public void OcultarMenusLead(Android.Views.IMenu menu, bool Ocultar)
        {
            // A null menu, for example before the options menu has been created, makes the call a
            // no-op.
            if (menu == null) return;


            if (Ocultar)
            {
                menu.FindItem(Resource.Id.menu_favoritar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_fluxo_item_auto).SetVisible(false);
                menu.FindItem(Resource.Id.menu_fluxo_movimentar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_fluxo_acao).SetVisible(false);
                menu.FindItem(Resource.Id.menu_buscar).SetVisible(false);
                // The search-by-offers item keeps its permission check even when hiding, so its
                // visibility is the same in both branches.
                menu.FindItem(Resource.Id.menu_proposta_busca).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Proposta_buscar_pelas_ofertas));

                // "1" is passed as the fallback value for the products-tab configuration.
                bool exibirTabProduto = new ConfiguracoesBO().GetConfiguracaoBool(DCConfiguracao.SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO, "1");
                // The products item needs three things: the setting is on, an attendance id is
                // present, and at least one service is linked to it. Because && short-circuits, a
                // null idAtendimento yields false without running the service query.
                menu.FindItem(Resource.Id.menu_produtos).SetVisible(exibirTabProduto && idAtendimento.HasValue && new ServicoAtendimentoBO().GetServicosPorAtendimento(idAtendimento.Value).Count > 0);
                menu.FindItem(Resource.Id.menu_alterar_agenda).SetVisible(false);
                menu.FindItem(Resource.Id.menu_negociar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_agenda_data_hora).SetVisible(false);
                menu.FindItem(Resource.Id.menu_agenda_entrega_servico).SetVisible(false);
                menu.FindItem(Resource.Id.menu_ofertas).SetVisible(false);
                menu.FindItem(Resource.Id.menu_fluxo_acao_acoes).SetVisible(false);
                menu.FindItem(Resource.Id.menu_localizacao_atendimento).SetVisible(false);
                menu.FindItem(Resource.Id.menu_visualizar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_selecionar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_editar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_fluxo_movimentar_lote).SetVisible(false);
                menu.FindItem(Resource.Id.menu_excluir).SetVisible(false);
                menu.FindItem(Resource.Id.menu_proposta_negociada).SetVisible(false);
                menu.FindItem(Resource.Id.menu_clonar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_fluxo_titulos).SetVisible(false);
                menu.FindItem(Resource.Id.menu_downloadfluxos).SetVisible(false);
                menu.FindItem(Resource.Id.menu_enviarParaNegociacao_ofertas).SetVisible(false);
                menu.FindItem(Resource.Id.menu_agenda_atendimento).SetVisible(false);
                menu.FindItem(Resource.Id.menu_importado).SetVisible(false);
                menu.FindItem(Resource.Id.menu_data_de_entrega).SetVisible(false);
                menu.FindItem(Resource.Id.menu_validar_entrega).SetVisible(false);

                // The text-search item is forced into the overflow menu before being hidden, so it
                // never appears as an action-bar icon.
                IMenuItem itemMenu = menu.FindItem(Resource.Id.menu_buscar_texto);
                itemMenu.SetShowAsAction(Android.Views.ShowAsAction.Never);
                itemMenu.SetVisible(false);

                // The close-lead item gets the same overflow placement as the text-search item.
                IMenuItem itemMenuFecharLead = menu.FindItem(Resource.Id.menu_fechar_lead);
                itemMenuFecharLead.SetShowAsAction(Android.Views.ShowAsAction.Never);
                itemMenuFecharLead.SetVisible(false);
            }
            else
            {
                // From here on, each item's visibility is exactly the result of its own permission
                // check.
                menu.FindItem(Resource.Id.menu_favoritar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_favoritos));
                menu.FindItem(Resource.Id.menu_fluxo_item_auto).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_vincular_fluxo_0_posicao));
                menu.FindItem(Resource.Id.menu_fluxo_movimentar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_fluxo_mover));
                menu.FindItem(Resource.Id.menu_fluxo_acao).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_fluxo_opcoes));
                menu.FindItem(Resource.Id.menu_buscar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Proposta_buscar));
                menu.FindItem(Resource.Id.menu_proposta_busca).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Proposta_buscar_pelas_ofertas));

                bool exibirTabProduto = new ConfiguracoesBO().GetConfiguracaoBool(DCConfiguracao.SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO, "1");
                menu.FindItem(Resource.Id.menu_produtos).SetVisible(exibirTabProduto && idAtendimento.HasValue && new ServicoAtendimentoBO().GetServicosPorAtendimento(idAtendimento.Value).Count > 0);
                menu.FindItem(Resource.Id.menu_alterar_agenda).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Agenda_alterar_todos));
                menu.FindItem(Resource.Id.menu_negociar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Negociar));
                menu.FindItem(Resource.Id.menu_agenda_data_hora).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Agenda_alterar_data_hora));
                menu.FindItem(Resource.Id.menu_agenda_entrega_servico).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Agenda_alterar_entrega_servico));
                menu.FindItem(Resource.Id.menu_ofertas).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_ofertas));
                menu.FindItem(Resource.Id.menu_fluxo_acao_acoes).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_fluxo_acao_perdido_cancelado));
                menu.FindItem(Resource.Id.menu_localizacao_atendimento).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_localizacao_atendimento));
                menu.FindItem(Resource.Id.menu_visualizar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_visualizar));
                menu.FindItem(Resource.Id.menu_selecionar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_selecionar));
                menu.FindItem(Resource.Id.menu_editar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_editar));

                menu.FindItem(Resource.Id.menu_fluxo_movimentar_lote).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_fluxo_mover_lote));
                menu.FindItem(Resource.Id.menu_excluir).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_apagar));
                // The negotiated-proposal item is the one item that depends on GetPermissaoRebanho
                // rather than a single permission. It shows when any of the herd permissions
                // checked there is granted.
                menu.FindItem(Resource.Id.menu_proposta_negociada).SetVisible(GetPermissaoRebanho());
                menu.FindItem(Resource.Id.menu_clonar).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_clonar));
                menu.FindItem(Resource.Id.menu_fluxo_titulos).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_fluxo_exibir_titulo));
                menu.FindItem(Resource.Id.menu_downloadfluxos).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.DSCore_Download_Atendimento));
                menu.FindItem(Resource.Id.menu_enviarParaNegociacao_ofertas).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Botao_Adicionar_Proposta_Negociacao));
                menu.FindItem(Resource.Id.menu_importado).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_CulturasAdicionais));
                menu.FindItem(Resource.Id.menu_data_de_entrega).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Botao_Exibir_Data_Entrega_Produto));
                menu.FindItem(Resource.Id.menu_validar_entrega).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Botao_Validar_Entrega));

                // The agenda item is shown only when the business-area agenda setting is exactly
                // the string "1". Any other value, including null, hides it.
                if (MobileContext.Instance.getAreaDeNegocioAgendaAtendimento() == "1")
                    menu.FindItem(Resource.Id.menu_agenda_atendimento).SetVisible(true);
                else
                    menu.FindItem(Resource.Id.menu_agenda_atendimento).SetVisible(false);

                // As in the hide branch, text search is pinned to the overflow menu, and its
                // visibility then comes from the search permission.
                IMenuItem itemMenu = menu.FindItem(Resource.Id.menu_buscar_texto);
                itemMenu.SetShowAsAction(Android.Views.ShowAsAction.Never);
                itemMenu.SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_buscar));

                // Close lead is likewise kept in the overflow menu and gated by its own
                // permission.
                IMenuItem itemMenuFecharLead = menu.FindItem(Resource.Id.menu_fechar_lead);
                itemMenuFecharLead.SetShowAsAction(Android.Views.ShowAsAction.Never);
                itemMenuFecharLead.SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Atendimento_fechar_lead));
            }


        }

        /// <summary>
        /// Checks seven herd-related permissions in order through
        /// DroidUtils.VerificaMenuPermissaoView and returns true at the first one granted. Returns
        /// false only when none is granted.
        /// </summary>
        private Boolean GetPermissaoRebanho()
        {

            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.ApropriacaoSucessoCompraRebanho))
                return true;

            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.MovimentacaoAnimalRebanho))
                return true;

            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.AlterarMovimentacaoAnimalRebanho))
                return true;

            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.ExcluirMovimentacaoAnimalRebanho))
                return true;

            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.ProdutivoUnitarioRebanho))
                return true;

            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.ProdutivoUnitarioRebanhoAlterar))
                return true;

            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.ExcluirProdutivoUnitarioRebanho))
                return true;

            return false;
        }

        /// <summary>
        /// Nothing on the attendance changes until the user accepts the confirmation dialog.
        /// </summary>
        protected void AtualizaPontoAtendimento()
        {
            // Without a current fix the user sees the coordinates-not-found message and no dialog
            // is opened.
            if (CRM_GPS.coordenadas == null)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.gps_coordenadas_nao_encontradas);
                return;
            }

            // The assignments run inside the confirmation callback, so cancelling the dialog
            // leaves the stored point untouched. The coordinates are read when the user confirms,
            // not when the dialog opens.
            this.abreConfirmacao(Resource.String.atualizar_ponto_atendimento_mensagem_titulo, Resource.String.atualizar_ponto_atendimento_mensagem, (s, e) =>
            {
                // ToString follows the current culture, which may use a comma as the decimal
                // separator. Replacing it stores a dot form regardless of locale, so a latitude
                // printed as -23,55 is saved as -23.55.
                RegraAtendimento.atendimento.latitude = CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".");
                RegraAtendimento.atendimento.longitude = CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".");
                // Altitude is optional. The null-conditional leaves the stored altitude null when
                // the fix has none, instead of formatting a value.
                RegraAtendimento.atendimento.altitude = CRM_GPS.coordenadas.Altitude?.ToString().Replace(",", ".");
                // The GPS status is copied with the coordinates so the stored point records the
                // state of the fix it came from.
                RegraAtendimento.atendimento.statusgps = CRM_GPS.Status;

                // The callback may not run on the UI thread, so the menu change is posted to it.
                // This uses the activity's menu field, not the menu passed to OcultarMenusLead,
                // and hides the proponent-location item once the point has been updated.
                RunOnUiThread(() => { menu.FindItem(Resource.Id.menu_proponente_localizacao).SetVisible(false); });
            });
        }
    }
}
