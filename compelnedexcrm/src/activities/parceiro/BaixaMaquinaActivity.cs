/*
 * Writes off a machine: it reads the machine id from the intent and lets the user choose either a
 * transfer to another partner and location or another reason. On save it asks for confirmation
 * before calling RegraMaquina.BaixarMaquina. The radio handlers switch which fields are enabled
 * and required, and each switch rebuilds FormElements and reruns fv.PrepareValidation so
 * validation follows the current choice. Choosing a partner clears the location, fills a default
 * one through CarregaLocalParceiro, and then empties locaisDisponiveis so the location picker
 * queries the repository on its next tap.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode, Label = "BaixaMaquinaActivity")]

    public class BaixaMaquinaActivity : CRMActivity
    {
        public BaixaMaquinaActivity() : base(Resource.String.activity_baixa_maquina, string.Empty) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops before the layout is set when FechandoActivity reports true, so none of the
            // view lookups below run.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.baixa_maquina_add_edit);

            // The ids arrive as string extras. A missing or empty extra leaves the field at 0, and
            // a non-numeric one makes Convert.ToInt64 throw FormatException.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiroMaquina")))
                IDParceiroMaquina = Convert.ToInt64(Intent.GetStringExtra("idParceiroMaquina"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idMaquina")))
                IDMaquina = Convert.ToInt64(Intent.GetStringExtra("idMaquina"));

            // The transfer option's label is the resource text followed by the partner
            // nomenclature, for example "<text> <nomenclature>".
            ovCHK_TipoBaixaTransferencia.Text = GetString(Resource.String.baixa_maquina_tipo_baixa_transferencia) + " " + nomenclaturaParceiro;
            ovCHK_TipoBaixaTransferencia.CheckedChange += OvCHK_TipoBaixaTransferencia_CheckedChange;
            ovCHK_TipoBaixaOutros.CheckedChange += OvCHK_TipoBaixaOutros_CheckedChange;

            // The date is prefilled in the current culture's short date format from Contexto's
            // current date, and the save step parses it back with ParseDateTime.
            ovTXT_DataBaixa.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.Date.ToShortDateString();

            ovTXT_ParceiroDestino.Click += OvTXT_ParceiroDestino_Click;
            ovTXT_LocalDestino.Click += OvTXT_localDestino_Click;

            // Validation is prepared once with the initial required flags. Every handler that
            // later changes attr_isRequired repeats these two steps so the new flag is picked up.
            FormElements = el.ItensMenu(ovTLParent);
            fv.PrepareValidation(FormElements);
        }

        private void OvCHK_TipoBaixaOutros_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            VerificaObrigatoriedadeCampoMotivoBaixa(e.IsChecked);

        }

        /// <summary>
        /// This receives the checked state of the "Outros" radio. A RadioGroup also raises
        /// CheckedChange with false when that button is unchecked, so the motive is required only
        /// while this option is selected.
        /// </summary>
        private void VerificaObrigatoriedadeCampoMotivoBaixa(bool IsRequired)
        {
            ovTXT_MotivoBaixa.attr_isRequired = IsRequired;
            FormElements = el.ItensMenu(ovTLParent);
            fv.PrepareValidation(FormElements);
        }

        private async void OvTXT_localDestino_Click(object sender, EventArgs e)
        {
            // The location field is enabled only while the transfer option is checked, so taps are
            // ignored at any other time.
            if (!ovTXT_LocalDestino.Enabled)
                return;

            if (parceiroSelecionado == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.activity_baixa_maquina_parceiro_mensagem_informe_parceiro,GetString(Resource.String.nomenclatura_produtor)), DCMessagePosition.Bottom);
                return;
            }

            // The list is loaded only when it is null or empty. It is set to null after each
            // partner selection, so the first tap after choosing a partner always queries
            // findLocaisPorParceiroAtendimento, and later taps reuse the cached list.
            if (locaisDisponiveis == null || locaisDisponiveis.Count == 0)
                locaisDisponiveis = await DroidUtils.ExecuteTask(() => localDAO.findLocaisPorParceiroAtendimento(parceiroSelecionado.idParceiro, true));

            // Picking an item stores the whole Local and shows its descLocal. The clear action
            // resets both the field and the selection.
            abreSeletorPopup("Local", locaisDisponiveis, (View)sender, (s1, e1) =>
            {
                localSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Local>();
                ovTXT_LocalDestino.Text = localSelecionado.descLocal;
            }, () => DBNull.Value, eventoLimpar: (s1,e1) =>
            {
                localSelecionado = null;
                ovTXT_LocalDestino.Text = null;
            });
        }

        private async void OvTXT_ParceiroDestino_Click(object sender, EventArgs e)
        {
            if (!ovTXT_ParceiroDestino.Enabled)
                return;

            // The partner list is reloaded on every tap. The selector also receives a delegate
            // that searches findParceirosDoUsuarioSuperior by typed name.
            parceirosDisponiveis = await DroidUtils.EditTextTask<Parceiro>(async () => await parceiroDAO.FindParceirosDoUsuarioSuperiorAsync(), (EditText)sender);

            abreSeletorPopupLimitado(nomenclaturaParceiro, parceirosDisponiveis, (View)sender, async (s1, e1) =>
            {
                parceiroSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Parceiro>();
                ovTXT_ParceiroDestino.Text = parceiroSelecionado.nome;
                // The previous partner's location is cleared before the default for the new
                // partner is loaded, so a stale idLocal cannot reach BaixarMaquina.
                localSelecionado = null;
                ovTXT_LocalDestino.Text = null;

                await CarregaLocalParceiro();

                locaisDisponiveis = null; //força se não for  primeiro local ir no banco
            },
            (nome) => parceiroDAO.findParceirosDoUsuarioSuperior(nome: nome));
        }

        /// <summary>
        /// Checking the transfer option enables both destination fields and makes them required.
        /// Unchecking it also clears the selections, so idParceiro and idLocal are sent as null.
        /// </summary>
        private void OvCHK_TipoBaixaTransferencia_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ovTXT_ParceiroDestino.Enabled = e.IsChecked;
            ovTXT_ParceiroDestino.attr_isRequired = e.IsChecked;
            ovTXT_LocalDestino.Enabled = e.IsChecked;
            ovTXT_LocalDestino.attr_isRequired = e.IsChecked;

            FormElements = el.ItensMenu(ovTLParent);
            fv.PrepareValidation(FormElements);
            if (!e.IsChecked)
            {
                parceiroSelecionado = null;
                ovTXT_ParceiroDestino.Text = null;
                localSelecionado = null;
                ovTXT_LocalDestino.Text = null;

            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.save_delete_menu, menu);
            menu.FindItem(Resource.Id.action_activity_save).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_activity_save:
                    // When validation fails, the method returns false without showing the
                    // confirmation or calling the base method.
                    if (!fv.Validate(FormElements))
                        return false;

                    abreConfirmacao(Resource.String.dialog_global_title_exclusao, "Tem certeza que deseja baixar o maquinário?", (s1, e1) =>
                    {
                        long? idParceiro = parceiroSelecionado?.idParceiro;
                        long? idLocal = localSelecionado?.idLocal;
                        DateTime dataBaixa = ovTXT_DataBaixa.Text.ParseDateTime().Value.Date;

                        // Only dates are compared. A date one day after today shows the message
                        // and selects the text, and the callback returns without saving, so the
                        // activity stays open.
                        if (dataBaixa > CRM.DAO.Contexto.Instance.DataHoraAtual.Date)
                        {
                            DCUtils.MostraMensagem(string.Empty, "A data em Data de Baixa não pode ser posterior é data de hoje.", DCMessagePosition.Bottom);
                            ovTXT_DataBaixa.SelectAll();
                            return;
                        }

                        string motivoBaixa = ovTXT_MotivoBaixa.Text;

                        // Sucesso is not read: the returned message is shown and the activity
                        // closes in both cases.
                        var (Sucesso, Mensagem) = RegraMaquina.BaixarMaquina(IDMaquina, idParceiro, idLocal, dataBaixa, motivoBaixa);
                        DCUtils.MostraMensagem(string.Empty, Mensagem, DCMessagePosition.Bottom);

                        MaquinaActivity.FecharActiviy = true;
                        Finish();
                    }, (s1, e1) => { }, false, false);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// This picks a default location. A partner with exactly one location gets that one;
        /// otherwise the entry matching idLocalPadrao is used. When nothing matches, FirstOrDefault
        /// gives null; when neither branch runs, idLocal stays 0. In both cases the field is left
        /// empty.
        /// </summary>
        private async Task CarregaLocalParceiro()
        {
            if (parceiroSelecionado == null)
                return;

            locaisDisponiveis = await localDAO.GetLocalPadraoParceiroAtendimentoAsync(parceiroSelecionado.idParceiro);
            var localDefault = new Local();

            if (locaisDisponiveis.Count == 1)
                localDefault = locaisDisponiveis.FirstOrDefault();
            else if (parceiroSelecionado.idLocalPadrao != null)
                localDefault = locaisDisponiveis.Where(c => c.idLocal == parceiroSelecionado.idLocalPadrao.Value).FirstOrDefault();

            if (localDefault != null && localDefault.idLocal != 0)
            {
                ovTXT_LocalDestino.Text = localDefault.descLocal;
                // The stored selection carries only idLocal, which is the only part of it sent to
                // BaixarMaquina.
                localSelecionado = new Local { idLocal = localDefault.idLocal };
            }
        }

        private Parceiro parceiroSelecionado { get; set; }

        private Local localSelecionado { get; set; }

        /// <summary>
        /// This is evaluated on every access, including each time the partner selector opens.
        /// </summary>
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.global_nomenclatura_parceiro));

        /// <summary>
        /// Each view property calls FindViewById on every access, so they are valid only after
        /// SetContentView in OnCreate.
        /// </summary>
        private TableLayout ovTLParent => FindViewById<TableLayout>(Resource.Id.ovTLParent);

        private RadioGroup ovRDG_TipoBaixa => FindViewById<RadioGroup>(Resource.Id.ovRDG_TipoBaixa);

        private RadioButton ovCHK_TipoBaixaTransferencia => FindViewById<RadioButton>(Resource.Id.ovCHK_TipoBaixaTransferencia);

        private RadioButton ovCHK_TipoBaixaOutros => FindViewById<RadioButton>(Resource.Id.ovCHK_TipoBaixaOutros);

        private utils.componentes.CustomFormEditText ovTXT_MotivoBaixa => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_MotivoBaixa);

        private utils.componentes.CustomFormEditText ovTXT_DataBaixa => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_DataBaixa);

        private utils.componentes.CustomFormEditText ovTXT_ParceiroDestino => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_ParceiroDestino);

        private utils.componentes.CustomFormEditText ovTXT_LocalDestino => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_LocalDestino);

        /// <summary>
        /// Static, so every instance of this activity shares the same repository instances.
        /// </summary>
        private static ParceiroRepository parceiroDAO = ParceiroRepository.Instance;

        private static LocalRepository localDAO = LocalRepository.Instance;

        private long IDParceiroMaquina;

        private long IDMaquina;

        private List<Parceiro> parceirosDisponiveis = new List<Parceiro>();

        private List<Local> locaisDisponiveis = new List<Local>();
    }
}
