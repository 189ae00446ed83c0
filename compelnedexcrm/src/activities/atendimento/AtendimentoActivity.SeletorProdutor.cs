/*
 * Handles choosing a producer (Parceiro) on the attendance screen. The filter click queries up to
 * ten of the user's partners, narrowed by the picked city, and opens a popup whose selection is
 * handled by lstEVT_ItemClick. That handler stores the chosen partner and, when one attendance per
 * day is enforced, loads any existing attendance for it. It then loads the partner's data and
 * starts delayed property and location checks through a one-shot timer, either at once or from an
 * expired-access dialog. Last come location, permission-gated questionnaire and sanitary checks,
 * validations for non-lead partners, and hiding fields for leads.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.servicoagenda;
using com.pelnedex.crm.domain.tipoatendimento;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using Java.Lang;
using Math = System.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;
using com.pelnedex.crm.domain.propriedade;
using CRM.DAO;
using CRM.Entidades.entidades;
using com.pelnedex.crm.domain.questionario;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Regras;
using com.pelnedex.crm.activities.agenda;
using Android.Util;
using CRMSync.Common;
using Xamarin.Essentials;
using CRM_Mobile.Data;
using System.Text.Json;
using CRM_Mobile.Domain;
using System.Net.Http;
using System.Net.Http.Headers;
using Plugin.Clipboard;
using Refractored.Controls;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;

namespace com.pelnedex.crm.activities.atendimento
{
    #region Classes Acao Produtor

    public partial class AtendimentoActivity : CRMActivity
    {
        async void lstEVT_ItemClick(object s1, AdapterView.ItemClickEventArgs e1)
        {
            var parceiroSelected = e1.Parent.GetItemAtPosition(e1.Position);

            // The adapter returns a Java object, so it is cast to the domain Parceiro before its
            // ids are read.
            parceiroSelecionado = parceiroSelected.Cast<Parceiro>();

            if (restringirUmAtendimentoPorDia)
            {
                // Both the partner id and the lead id are passed, so a lead without a partner id
                // can still match an existing attendance.
                idAtendimento = atendimentoDAO.findAtendimentoNaData(parceiroSelecionado.idParceiro, parceiroSelecionado.IDLead);

                if (idAtendimento.HasValue)
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.sp_ja_foi_criado_um_atedimento_hoje_para_o_produtor, DCMessagePosition.Middle_Screen);

                    // When a match exists, that attendance's data is reloaded instead of starting
                    // a new one.
                    await CarregaDadosAtendimento();
                }
            }

            CarregaDadoDoParceiro();


            // The timer starts disabled, so the checks run only once one of the branches below
            // enables it.
            System.Timers.Timer timerComplete = new System.Timers.Timer();
            timerComplete.Enabled = false;
            timerComplete.Interval = 100;
            timerComplete.Elapsed += delegate (object s, System.Timers.ElapsedEventArgs ev)
            {
                // Stopping first makes the timer one-shot; otherwise Elapsed would fire again
                // every 100 ms.
                timerComplete.Stop();

                acoes = null;

                // Elapsed runs off the UI thread, so the checks that show dialogs are marshalled
                // back to it.
                RunOnUiThread(() =>
                {
                    VerificaPropriedadesSemPontos(parceiroSelecionado.idParceiro, false);
                    VerificaLocaisSemPontos(parceiroSelecionado.idParceiro, false);
                    VerificaPropriedadesComReservatorioIrregular(parceiroSelecionado.idParceiro);
                });
            };

            // Only the date parts are compared. A due date of yesterday opens the dialog, while a
            // due date of today enables the timer directly.
            if (parceiroSelecionado.dataVencimento.HasValue && parceiroSelecionado.dataVencimento.Value.Date < DateTime.Now.Date)
            {
                abreConfirmacao(
                    Resource.String.sp_nao_, 
                    string.Format(GetString(Resource.String.sp_produtor_sem_acesso_desde), MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.sp_ele)), parceiroSelecionado.dataVencimento.Value.Date.ToShortDateString()),
                    (s, e) =>
                    {
                        // The checks start from the dialog callback, so they are not run while the
                        // dialog is open.
                        timerComplete.Enabled = true;
                    },
                    true
                );
            }
            else
            {
                timerComplete.Enabled = true;
            }


            await CarregaLocalParceiro();

            if (DCItemMenuPocket.getItensMenuPermissao(DCPermissao.ACT_ATENDIMENTO__VE_QUESTIONARIO_SOCIAL))
                VerificaStatusQuestionario();

            if (DCItemMenuPocket.getItensMenuPermissao(DCPermissao.ACT_ATENDIMENTO__VE_CONTROLE_SANITARIO))
                VerificaStatusControleSanitario();

            // Partners with an IDLead are leads and skip registration validation, pre-due-date
            // lookup and purchase behaviour.
            if (parceiroSelecionado != null && parceiroSelecionado.IDLead == null)
            {
                ValidaCadastrosProdutor();

                GetDiasPrevencimentoAtendimentoParceiro();

                PopulaComportamentoCompra();
            }

            localList = null;

            OcultarCampos(parceiroSelecionado != null && parceiroSelecionado.IDLead.HasValue);
        }

        async void lstEVT_FilterClick(object s1, EditText e1)
        {
            var LIMIT = 10;

            // The city filter is the id of the city picked in ovTXT_Cidade.
            var IdCidade = this.cidade?.idCidade;

            // IdCidade is null when no city is picked, so the query is then not filtered by city.
            Func<Task<List<Parceiro>>> Task = async () => (await parceiroDAO.FindParceirosDoUsuarioSuperiorAsync(null, null, true, IdCidade, LIMIT, true));

            var items = await DroidUtils.EditTextTask<Parceiro>(Task, e1);

            // The returned list feeds the popup, and a pick is routed back through
            // lstEVT_ItemClick.
            abreSeletorPopup(
                Resource.String.sp_selecionar_produtor,
                items,
                e1,
                lstEVT_ItemClick,
                delegate { return (Parceiro)null; },
                null,
                null
            );
        }
    }
    #endregion
}
