/*
 * Shows a list of trips filtered by a date field and, when pre-approval is on, by a radio choice
 * between all trips and requisitions. From the list the user opens a trip or starts a new one from
 * the menu. OnCreate reads configuration flags into static fields, hooks the date and radio
 * handlers and fills the list. Every refill goes through PreencheListViagens, which calls
 * SelecionaRegistros to query the repository and mark each trip's expense and attachment status.
 * The rows are kept in the static viagemList and the last query arguments in parametros. Returning
 * from the trip screen refills the list and resets static state on ViagemActivity and RegraViagem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.viagem;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.contracts.viagem;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.contracts.usuario;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.viagem
{
    [Activity(Label = "ConsultaViagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaViagemActivity : CRMActivity
    {
        IViagemRepository viagemRep = ViagemRepository.Instance;
        IUsuarioRepository usuarioRep = UsuarioRepository.Instance;

        /// <summary>
        /// Static and internal, so the last loaded rows outlive this instance and are visible to
        /// other classes in the assembly; OnBackPressed sets it to null.
        /// </summary>
        internal static List<Viagem> viagemList;
        private Usuario usuario;
        private object[] parametros = null;

        private Android.Widget.IListAdapter adapter = null;
        private bool criandoAtendimento = false;

        /// <summary>
        /// These five flags are true only when their configuration value is exactly "1"; they are
        /// public static so other screens can read the values set here.
        /// </summary>
        public static bool ObrigaInformarDespesa = false;
        public static bool ObrigaInformarAnexo = false;
        public static bool RequerPreAprovacao = false;
        public static bool permiteInformarRateio = false;
        public static bool permiteInformarLeiDoBem = false;
        /// <summary>
        /// Set on each row tap and reapplied after every refill, so the list returns to the tapped
        /// row; it starts at 0.
        /// </summary>
        int ultimaPosicao;
        private bool DesabilitarCampos = false;

        public ConsultaViagemActivity() : base(Resource.String.label_consulta_viagem, "", true, false)
        {

        }

        //Elements
        LinearLayout LIN_Requisicao { get { return FindViewById<LinearLayout>(Resource.Id.LIN_Requisicao); } }
        RadioButton RAD_Viagens { get { return FindViewById<RadioButton>(Resource.Id.RAD_Viagens); } }
        RadioButton RAD_Requisicao { get { return FindViewById<RadioButton>(Resource.Id.RAD_Requisicao); } }
        ListView ovLV_Viagem { get { return FindViewById<ListView>(Resource.Id.LV_Viagem); } }
        global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Data { get { return FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Data); } }
        LinearLayout ovEmptyMessage { get { return FindViewById<LinearLayout>(Resource.Id.LL_EmptyMessage); } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity returns true, setup stops before the layout is set, so no
            // handler or query runs.
            if (FechandoActivity()) {
                return;
            }

            this.SetContentView(Resource.Layout.consulta_viagem_activity);

            // Any date change refills the list, whatever the CalledByBtnLimpar argument is.
            ovTXT_Data.OnDateChange = (CalledByBtnLimpar) =>
            {
                PreencheListViagens();
            };

            ovLV_Viagem.ItemClick += ovLV_Viagem_ItemClick;
            // The date starts at today's date from the context, so the first load shows trips
            // leaving today or later.
            ovTXT_Data.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.Date.ToShortDateString();

            usuario = usuarioRep.GetPorLogin(MobileContext.Instance.getUsuarioLogin());

            // This flag is read before the first fill because validaDespesasEAnexos checks it; the
            // three flags below are read after it.
            ObrigaInformarDespesa = "1".Equals(DCUtils.GetValorConfiguracao(DCConfiguracao.DESPESAVIAGEM_OBRIGAR_INFORMAR_DESPESA, "0"));
            PreencheListViagens();

            RequerPreAprovacao = "1".Equals(DCUtils.GetValorConfiguracao(DCConfiguracao.VIAGEM_PREAPROVACAO, "0"));
            permiteInformarRateio = "1".Equals(DCUtils.GetValorConfiguracao(DCConfiguracao.DESPESAVIAGEM_PERMITEINFORMARRATEIO, "0"));
            permiteInformarLeiDoBem = "1".Equals(DCUtils.GetValorConfiguracao(DCConfiguracao.DESPESAVIAGEM_PERMITE_INFROMAR_LEIDOBEM, "0"));
            // The trips/requisitions radio group is shown only when pre-approval is required.
            LIN_Requisicao.Visibility = RequerPreAprovacao ? ViewStates.Visible : ViewStates.Gone;
            RAD_Viagens.CheckedChange += RAD_Viagens_CheckedChange;
            RAD_Requisicao.CheckedChange += RAD_Viagens_CheckedChange;

            criandoAtendimento = Intent.GetBooleanExtra("criandoAtendimento", false);
        }

        /// <summary>
        /// Both radio buttons share this handler; the refresh runs only for the button that lost
        /// its check, so each switch reloads once and not twice.
        /// </summary>
        private void RAD_Viagens_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if ((sender as RadioButton).Checked)
                return;

            PreencheListViagens();
        }

        private void PreencheListViagens()
        {
            SelecionaRegistros();
            adapter = new ViagemAdapter(this, viagemList);

            // More than 40 rows wraps the adapter in InfinitoAdapter with page size 50,
            // SelecionaRegistros as loader and the current parametros; for example 45 rows are
            // wrapped, 30 are shown directly.
            if (viagemList.Count() > 40)
            {
                adapter = new InfinitoAdapter<Viagem>(adapter, 50, SelecionaRegistros, parametros);
                ovLV_Viagem.Adapter = adapter;
            }
            else
            {
                ovLV_Viagem.Adapter = adapter;
            }

            // The empty message is shown only when the bound adapter has zero rows.
            if (ovLV_Viagem.Adapter.Count > 0)
            {
                ovEmptyMessage.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmptyMessage.Visibility = ViewStates.Visible;
            }

            // The selection is restored 500 ms later, once the new adapter is in place.
            ovLV_Viagem.PostDelayed(() => {
                ovLV_Viagem.SetSelection(ultimaPosicao);
            }, 500);
        }

        /// <summary>
        /// parametros holds date, requisition flag and offset, in that order. With no arguments
        /// they are rebuilt from the screen with offset 0. Otherwise the given array is used, as
        /// InfinitoAdapter passes it.
        /// </summary>
        List<Viagem> SelecionaRegistros(params object[] param)
        {
            // The typed date is parsed again with Convert.ToDateTime, which follows the current
            // culture, for the in-memory filter below.
            DateTime? date = !string.IsNullOrEmpty(ovTXT_Data.Text) && ovTXT_Data.Text != "" ? Convert.ToDateTime(ovTXT_Data.Text) : (DateTime?)null;
            if (param == null || param.Length == 0)
                parametros = new object[] { ovTXT_Data.Text.ParseDateTime(), RAD_Requisicao.Checked, 0 };
            else
                parametros = param;

            // With a blank date the repository is queried without a date. Otherwise only trips
            // whose dataSaida is on or after the typed date are kept. Each query asks for 50 rows
            // from the offset in parametros[2].
            if (string.IsNullOrWhiteSpace(ovTXT_Data.Text))
                viagemList = viagemRep.findViagens(null, (bool)parametros[1], (int)parametros[2], 50);
            else
                viagemList = viagemRep.findViagens((DateTime?)parametros[0], (bool)parametros[1], (int)parametros[2], 50).Where(v => Convert.ToDateTime(v.dataSaida.Value) >= date).ToList();

            // When the requisition radio is checked, non-requisition trips are dropped after the
            // query.
            if ((bool)parametros[1])
            {
                viagemList = viagemList.Where(w => w.requisicao).ToList();
            }

            validaDespesasEAnexos(viagemList);

            return viagemList;
        }

        /// <summary>
        /// Sets validouDespesa and validouAnexo on each trip from two id lists. The expense list is
        /// fetched only when ObrigaInformarDespesa is set; with the list absent or empty every trip
        /// counts as validated. For example, with missing-expense ids {7}, trip 7 gets false and
        /// trip 8 gets true.
        /// </summary>
        private void validaDespesasEAnexos(List<Viagem> listViagem)
        {
            List<long> viagensSemDespesa = null;
            if (ObrigaInformarDespesa)
                viagensSemDespesa = viagemRep.GetViagensSemDespesas();

            List<long> viagensComAnexoObrigatorioPendente = viagemRep.GetViagensComDespesasSemAnexoObrigatorio();

            listViagem.ForEach((v) =>
            {
                // A trip with an empty plate is given the label_semprendimento text; this changes
                // the trip object itself.
                v.veiculo_placa = string.IsNullOrEmpty(v.veiculo_placa) ? this.GetString(Resource.String.label_semprendimento) : v.veiculo_placa;

                if (viagensSemDespesa?.Any() == true)
                {
                    if (viagensSemDespesa.Where(x => x == v.idViagem).Any())
                        v.validouDespesa = false;
                    else
                        v.validouDespesa = true;
                }
                else
                    v.validouDespesa = true;



                if (viagensComAnexoObrigatorioPendente?.Any() == true)
                {
                    if (viagensComAnexoObrigatorioPendente.Where(x => x == v.idViagem).Any())
                        v.validouAnexo = false;
                    else
                        v.validouAnexo = true;
                }
                else
                    v.validouAnexo = true;
            });
        }

        /// <summary>
        /// The item is read from the parent view, so this works whether the plain or the infinite
        /// adapter is bound.
        /// </summary>
        void ovLV_Viagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ultimaPosicao = e.Position;

            Viagem viagem = global::com.pelnedex.crm.utils.ObjectTypeHelper.Cast<Viagem>(e.Parent.GetItemAtPosition(e.Position));
            var intent = new Intent(this, typeof(ViagemActivity));
            intent.PutExtra("idViagem", viagem.idViagem.ToString());

            // The flags travel as bool.ToString() text, "True" or "False", not as boolean extras.
            intent.PutExtra("validouDespesa", viagem.validouDespesa.ToString());
            intent.PutExtra("validouAnexo", viagem.validouAnexo.ToString());
            intent.PutExtra("DesabilitarCampos", DesabilitarCampos.ToString());

            DroidUtils.AbreActivity(intent);
        }

        /// <summary>
        /// Returns true, after showing the not-approved message, only when all of these hold: an
        /// arrival date is set but no arrival km; a non-zero vehicle id; neither approved nor
        /// rejected; and either no justification or Respondido.
        /// </summary>
        public bool ViagemAguardandoAprovacao(Viagem viagem)
        {
            if (viagem.dataChegada != null && viagem.kmChegada == null)
            {
                if (viagem.idVeiculo != null && viagem.idVeiculo != 0 && viagem.reprovada == false && viagem.aprovada == false)
                {
                    if (viagem.idJustificativa == null || viagem.Respondido)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.label_viagem_nao_aprovada, DCMessagePosition.CENTER_VERTICAL);

                        return (true);
                    }
                }
            }

            return (false);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            //Add
            MenuInflater.Inflate(Resource.Menu.acao_mais_acao_generico, menu);
            // The menu shows only the add action; photos and signature are hidden.
            menu.FindItem(Resource.Id.acao_acao).SetVisible(true);
            //Attachment
            menu.FindItem(Resource.Id.acao_menu_fotos).SetVisible(false);
            menu.FindItem(Resource.Id.acao_menu_assinatura).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Opens a new trip with request code 0; isrequisicao is "1" when the requisition
                // radio is checked, else "0".
                case Resource.Id.acao_acao:
                    var intent = new Intent(this, typeof(ViagemActivity));
                    intent.PutExtra("criandoAtendimento", criandoAtendimento);
                    intent.PutExtra("isrequisicao", RAD_Requisicao.Checked ? "1" : "0");
                    StartActivityForResult(intent, 0);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Any result, including a cancel, refills the list and resets the trip screen's static
        /// state. An exception in these steps is caught and base.OnActivityResult is then skipped.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                PreencheListViagens();
                // salvouRegistro is cleared so the next screen does not see this save.
                if (DCStatics.salvouRegistro)
                {
                    DCStatics.salvouRegistro = false;
                }

                ViagemActivity.permitirAlteracaoViagem = true;
                RegraViagem.viagem = new Viagem();
                ViagemActivity.listTipoPavimentacao = new List<domain.tipopavimentacao.TipoPavimentacao>();

                base.OnActivityResult(requestCode, resultCode, data);
            }
            catch
            {

            }
        }

        public override void OnBackPressed()
        {
            // Drops the static rows before leaving so a later visit starts from a fresh query.
            viagemList = null;
            base.OnBackPressed();
        }
    }
}
