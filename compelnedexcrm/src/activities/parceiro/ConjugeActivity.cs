/*
 * Creates, edits or deletes the spouse record linked to the partner held in
 * RegraParceiro.parceiro. OnCreate loads an existing record by the idConjuge extra and fills the
 * fields, and it locks the fields when the partner's bloquearEdicao is set. The menu hides save
 * and delete under the same flag. Saving validates the form, rejects a future birth date and
 * copies the fields into conjuge; an entirely empty form deletes the record instead of storing it.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Content.PM;
using com.pelnedex.crm.arquitetura.regras.conjuge;
using Android.Text;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.conjuge;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.conjuge;
using com.pelnedex.crm.arquitetura.regras.parceiro;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode, Label = "ConjugeActivity")]

    public class ConjugeActivity : CRMActivity
    {
        /// <summary>
        /// Passed by ref to abreConfirmacao when the delete dialog is built.
        /// </summary>
        private Android.App.AlertDialog.Builder builder;

        private bool DesabilitaMaskaraTelefone { get; set; }

        private TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.TLParent);

        private EditText TXT_CojugeNome => FindViewById<EditText>(Resource.Id.TXT_Cojuge_Nome);

        private utils.componentes.CustomFormEditText TXT_ConjugeCPF => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.TXT_Conjuge_CPF);

        private utils.componentes.CustomFormEditText TXT_ConjugeRG => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.TXT_Conjuge_RG);

        private EditText TXT_ConjugeOrgaoExp => FindViewById<EditText>(Resource.Id.TXT_Conjuge_OrgaoExp);

        private utils.componentes.CustomFormEditText TXT_ConjugeDT_Nascimento => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.TXT_Conjuge_DT_Nascimento);

        private EditText TXT_Conjuge_RegimeCasamento => FindViewById<EditText>(Resource.Id.TXT_Conjuge_RegimeCasamento);

        private utils.componentes.CustomFormEditText TXT_Conjuge_DataCasamento => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.TXT_Conjuge_DataCasamento);

        private utils.componentes.CustomFormEditText TXT_ConjugeFone => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.TXT_Conjuge_Fone);

        private EditText TXT_ConjugeEMail => FindViewById<EditText>(Resource.Id.TXT_Conjuge_EMail);

        /// <summary>
        /// A new instance has idConjuge 0, which marks a new record; loading an existing one
        /// replaces the whole instance.
        /// </summary>
        private Conjuge conjuge = new Conjuge();

        private TextView LBL_CPF => FindViewById<TextView>(Resource.Id.LBL_CPF);


        public ConjugeActivity() : base(Resource.String.activity_conjuge, string.Empty)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.conjuge_add_edit);
            FormElements = el.ItensMenu(ovParent);
            // Read once per screen. When it is true, the phone field gets no mask handler and its
            // text is saved as typed.
            DesabilitaMaskaraTelefone = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.DESABILITAR_MASCARA_TELEFONE);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idConjuge")))
                conjuge.idConjuge = Convert.ToInt64(Intent.GetStringExtra("idConjuge"));

            LBL_CPF.Text = MobileContext.Instance.getNomenclaturaCPF();

            if (!DesabilitaMaskaraTelefone)
                TXT_ConjugeFone.AfterTextChanged += TXT_ConjugeFone_AfterTextChanged;

            // The CPF field goes through setCPF even for a new record, and an existing record
            // repeats the call with its stored cpf.
            setCPF(TXT_ConjugeCPF, string.Empty);

            if (conjuge.idConjuge != 0L)
            {
                // The message is shown whether or not the lookup succeeds. On failure the method
                // returns before PrepareValidation, the fields stay empty and conjuge keeps only
                // its id.
                var (Conjuge, Sucesso, Mensagem) = RegraConjuge.FindConjuge(conjuge.idConjuge, true);
                DCUtils.MostraMensagem(string.Empty, Mensagem, DCMessagePosition.Bottom);

                if (!Sucesso)
                    return;

                conjuge = Conjuge;

                TXT_CojugeNome.Text = conjuge.nome;
                // Dates are shown as dd/MM/yyyy, and a null date shows as an empty field.
                TXT_ConjugeDT_Nascimento.Text = conjuge.dataNascimento?.ToString("dd/MM/yyyy") ?? "";
                setCPF(TXT_ConjugeCPF, conjuge.cpf);
                TXT_ConjugeRG.Text = conjuge.rg;
                TXT_ConjugeFone.Text = conjuge.telefone;
                TXT_ConjugeOrgaoExp.Text = conjuge.orgaoExpedidor;
                TXT_Conjuge_DataCasamento.Text = conjuge.dataCasamento?.ToString("dd/MM/yyyy") ?? "";
                TXT_Conjuge_RegimeCasamento.Text = conjuge.regimeCasamento;
                TXT_ConjugeEMail.Text = conjuge.email;
            }

            // RegraParceiro.parceiro is read here, in the menu and on save without a null check,
            // so it must be set before this screen opens.
            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);
        }

        private void TXT_ConjugeFone_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            new MascaraUtils().MascaraTelefone((EditText)sender);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.save_delete_menu, menu);

            // Delete is offered only for an existing record whose partner is not locked for
            // editing.
            if (conjuge.idConjuge != 0L)
                menu.FindItem(Resource.Id.action_activity_delete).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            menu.FindItem(Resource.Id.action_activity_save).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_activity_delete:
                    // Result.Ok is set and the screen closes even when Excluir reports failure;
                    // only its message reflects the outcome.
                    abreConfirmacao(ref builder, Resource.String.dialog_global_title_exclusao, Resource.String.dialog_global_mensagem_exclusao, new EventHandler<Android.Content.DialogClickEventArgs>((s1, e1) =>
                     {
                         var (Sucesso, Mensagem) = RegraConjuge.Excluir(conjuge.idConjuge);
                             DCUtils.MostraMensagem(string.Empty, Mensagem, DCMessagePosition.Bottom);
                         SetResult(Result.Ok);
                         Finish();
                     }), (s1, e1) => { });
                    break;

                case Resource.Id.action_activity_save:
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
        public bool SalvarOuAtualizar()
        {
            if (!fv.Validate(FormElements))
                return false;

            // An empty or unparseable date gives null, and comparing null with a date is false, so
            // an empty birth date passes this check.
            if (TXT_ConjugeDT_Nascimento.Text.Trim().ParseDateTime() > CRM.DAO.Contexto.Instance.DataHoraAtual.Date)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.activity_conjuge_mensagem_data_choque_nascimento), DCMessagePosition.Bottom);
                return false;
            }

            conjuge.nome = TXT_CojugeNome.Text;
            conjuge.dataNascimento = TXT_ConjugeDT_Nascimento.Text.ParseDateTime();
            conjuge.cpf = getCPF(TXT_ConjugeCPF);
            conjuge.telefone = TXT_ConjugeFone.Text;
            conjuge.idParceiro = RegraParceiro.parceiro.idParceiro;
            conjuge.rg = TXT_ConjugeRG.Text;
            conjuge.orgaoExpedidor = TXT_ConjugeOrgaoExp.Text;
            conjuge.dataCasamento = TXT_Conjuge_DataCasamento.Text.ParseDateTime();
            conjuge.regimeCasamento = TXT_Conjuge_RegimeCasamento.Text;
            conjuge.email = TXT_ConjugeEMail.Text;

            // When every field copied above is empty, the record is deleted rather than stored.
            // The method returns true without a message, so the caller finishes with Result.Ok.
            // For a new record, Excluir receives idConjuge 0.
            if (string.IsNullOrEmpty(conjuge.nome) && (!conjuge.dataNascimento.HasValue) &&
                string.IsNullOrEmpty(conjuge.cpf) && string.IsNullOrEmpty(conjuge.telefone) &&
                string.IsNullOrEmpty(conjuge.rg) &&
                string.IsNullOrEmpty(conjuge.orgaoExpedidor) &&
                !conjuge.dataCasamento.HasValue && string.IsNullOrEmpty(conjuge.regimeCasamento) &&
                string.IsNullOrEmpty(conjuge.email)
                )
            {
                var (Sucesso, Mensagem) = RegraConjuge.Excluir(conjuge.idConjuge);
                return true;
            }

            // A false result keeps the screen open after its message is shown.
            var (Sucesso1, Mensagem1) = ConjugeRepository.SalvarOuAtualizar(conjuge);

            DCUtils.MostraMensagem(string.Empty, Mensagem1, DCMessagePosition.Bottom);

            return Sucesso1;
        }

    }
}
