/*
 * Lists general questionnaires on an Android screen, optionally filtered by a questionnaire type
 * picked from a popup. PreencheTela runs the query through the IConsultaQuestionarioGeral
 * implementation returned by DcArqConsts.GetClassForMode, using TipoSelecionado as the filter, and
 * binds the results to the list. Tapping a row stores the item in the static
 * QuestionarioGeralActivity.ConsultaQuestionarioGeral and opens one of two screens depending on
 * its type. When a screen started with a result request returns, the list is reloaded with the
 * current filter.
 */
using Adapters = global::com.pelnedex.crm.com.pelnedex.crm.adapters.questionariogeral;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.questionariogeral
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;

    using global::com.pelnedex.crm.activities;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.componentes;
    using Drarator.Commom;

    using CRM.Entidades;
    using CRM.Entidades.container;
    using CRM.Entidades.entidades;
    using CRM.Entidades.enums;

    [Activity(Label = "ConsultaQuestionarioGeralActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaQuestionarioGeralActivity : CRMActivity
    {
        /// <summary>
        /// Replaced as a whole by every PreencheTela call, and handed to a new adapter each time.
        /// </summary>
        List<ConsultaQuestionarioGeral> Questionarios = new List<ConsultaQuestionarioGeral>();
        /// <summary>
        /// Holds the popup choice; null means no type filter. The popup's select callback sets it
        /// and its clear callback resets it.
        /// </summary>
        private EntidadeGenerica TipoSelecionado;

        #region

        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they only work after
        /// SetContentView in OnCreate.
        /// </summary>
        private TextView ovLVL_Parceiro { get { return FindViewById<TextView>(Resource.Id.ovLVL_Parceiro); } }        

        private TextView ovTXT_Parceiro { get { return FindViewById<TextView>(Resource.Id.ovTXT_Parceiro); } }

        /// <summary>
        /// The lookup is typed as Button but exposed as TextView, which Button derives from.
        /// </summary>
        private TextView ovBTN_Buscar { get { return FindViewById<Button>(Resource.Id.ovBTN_Buscar); } }

        private TextView ovTXT_TipoQuestionario { get { return FindViewById<TextView>(Resource.Id.ovTXT_TipoQuestionario); } }               

        private ListView ovLV_Listagem { get { return FindViewById<ListView>(Resource.Id.ovLV_Listagem); } }

        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }        

        #endregion               

        public ConsultaQuestionarioGeralActivity()          
            : base(TZ.TXT_QUESTIONARIOS(), "", true, false)
        {
        }

        #region Override methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When FechandoActivity() returns true, no layout is set and no handlers are attached.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaQuestionarioGeral);
            ovLVL_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.TXT_PESSOA_OPERACAO));                       
            
            // PreencheTela is not awaited here, so OnCreate goes on attaching handlers while the
            // query is still running.
            SetProgressBarIndeterminateVisibility(true);
            PreencheTela();
            SetProgressBarIndeterminateVisibility(false);

            this.ovTXT_TipoQuestionario.Click += ovTXT_TipoQuestionario_Click;
                        
            this.ovBTN_Buscar.Click += ovBTN_Buscar_Click;

            this.ovLV_Listagem.ItemClick += ovLV_Listagem_ItemClick;
        }

        private async void ovBTN_Buscar_Click(object sender, EventArgs e)
        {
            await PreencheTela();
        }

        private async void ovTXT_TipoQuestionario_Click(object sender, EventArgs e)
        {
            var Lista = CRM.Entidades.DCUtils.GetListEnum<FiltroQuestionarioGeralTipoQuestionario>(true);

            // The name-filter callback ignores the typed text and always returns the full enum
            // list.
            abreSeletorPopupLimitado(GetString(Resource.String.TXT_TIPO_QUESTIONARIO), Lista.ToList(),
                sender as View, (s1, e1) =>
                 {
                     // Valor is the text shown in the field, and ValorID is the value PreencheTela
                     // casts to the filter enum.
                     TipoSelecionado = ObjectTypeHelper.Cast<EntidadeGenerica>(e1.Parent.GetItemAtPosition(e1.Position));
                     ovTXT_TipoQuestionario.Text = TipoSelecionado.Valor;
                 }, (nome) =>
                 {
                     return Lista.ToList();
                 }, null,
                 (ev, ar) =>
                 {
                     // After clearing, the next search passes a null type filter.
                     TipoSelecionado = null;
                     ovTXT_TipoQuestionario.Text = null;
                 });
        }

        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {            
            Intent intent = null;
            // The selected row is handed to QuestionarioGeralActivity through a static field, not
            // through the intent, so it must be set before either screen opens.
            QuestionarioGeralActivity.ConsultaQuestionarioGeral = ObjectTypeHelper.Cast<ConsultaQuestionarioGeral>(e.Parent.GetItemAtPosition(e.Position));

            if (QuestionarioGeralActivity.ConsultaQuestionarioGeral.TipoQuestionario == CRM.Entidades.enums.QuestionarioGeralTipoQuestionario.Posvenda)
            {
                intent = new Intent(this, typeof(global::com.pelnedex.crm.activities.atendimento.AtendimentoActivity));
                // The partner ID is passed as a string extra.
                intent.PutExtra("idParceiroQuestionarioPosvenda", QuestionarioGeralActivity.ConsultaQuestionarioGeral.IDParceiro.ToString());

                // Whatever the request code or result, OnActivityResult reloads the list when this
                // screen returns.
                this.StartActivityForResult(intent, 0);
            }
            else
            {
                intent = new Intent(this, typeof(QuestionarioGeralActivity));                    
                DroidUtils.AbreActivity(intent, 1);
            }                    
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Shown for the whole reload and dismissed in finally, so it closes even if the reload
            // throws.
            TransparentProgressDialog pfagendamento = new TransparentProgressDialog(this, Resource.Style.CRMSwabLoadingProgressScreen);
            try
            {
                pfagendamento.Show();
                await PreencheTela();

                // The base handler runs only after the list has been refreshed.
                base.OnActivityResult(requestCode, resultCode, data);
            }
            catch { }
            finally
            {
                pfagendamento.Dismiss();
            }
        }

        #endregion

        public async Task PreencheTela()
        {
            try
            {                
                // A null TipoSelecionado gives a null nullable enum, so no type filter is sent.
                // The second filter argument is always null here.
                Questionarios = await DcArqConsts.GetClassForMode<IConsultaQuestionarioGeral>().ConsultaQuestionariosGerais((FiltroQuestionarioGeralTipoQuestionario?)TipoSelecionado?.ValorID, null);

                this.ovLV_Listagem.Adapter = new Adapters.ConsultaQuestionarioGeralAdapter(Questionarios, this);
                // With zero results the ListView hides itself and shows the empty layout.
                this.ovLV_Listagem.EmptyView = empty;                
                ((Adapters.ConsultaQuestionarioGeralAdapter)ovLV_Listagem.Adapter).NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                // On failure the message is shown, and the list keeps whatever adapter it had
                // before.
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(ex.Message);
            }
        }

        public override async void OnBackPressed()
        {
            try
            {
                // Any exception from the base back handling is shown as a message rather than
                // rethrown.
                base.OnBackPressed();
            }
            catch (Exception ex)
            {
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
