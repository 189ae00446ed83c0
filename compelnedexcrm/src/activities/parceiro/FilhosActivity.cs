/*
 * Screen for creating, editing or deleting one child record that belongs to the partner held in
 * RegraParceiro.parceiro. OnCreate reads an optional "idFilho" extra and, when it is nonzero,
 * loads the child through RegraFilho and fills the form. The options menu shows save and delete
 * only while the partner is not locked for editing, and delete only for an existing record. Saving
 * validates the form, copies the fields into the shared filho instance and hands it to RegraFilho;
 * a successful save or a confirmed delete closes the screen with Result.Ok.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.filho;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.filho;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "FilhosActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FilhosActivity : CRMActivity
    {
        private AlertDialog.Builder builder;
        /// <summary>
        /// Each of these properties calls FindViewById on every access rather than caching the
        /// view.
        /// </summary>
        private TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.ovParent);
        private EditText TXT_FilhoNome => FindViewById<EditText>(Resource.Id.TXT_FilhoNome);
        private CustomFormEditText TXT_FilhoCPF => FindViewById<CustomFormEditText>(Resource.Id.TXT_FilhoCPF);
        private CustomFormEditText TXT_FilhoRG => FindViewById<CustomFormEditText>(Resource.Id.TXT_FilhoRG);
        private EditText TXT_FilhoOrgaoExp => FindViewById<EditText>(Resource.Id.TXT_FilhoOrgaoExp);
        private CustomFormEditText TXT_FilhoDataNascimento => FindViewById<CustomFormEditText>(Resource.Id.TXT_FilhoDataNascimento);
        private TextView LBL_CPF => FindViewById<TextView>(Resource.Id.LBL_CPF);

        /// <summary>
        /// Shared by OnCreate, the menu and saving: an idFilho of 0 means a new record, and a
        /// successful load replaces this instance.
        /// </summary>
        private Filho filho = new Filho();
        private List<Filho> listFilho = new List<Filho>();
        public FilhosActivity() : base(Resource.Layout.activity_filho_incluir, string.Empty, false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the activity is closing, setup stops before any layout or form is prepared.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_parceiro);
            FormElements = el.ItensMenu(ovParent, false, false, false);

            // Convert.ToInt64 throws on a non-numeric extra; an absent or empty extra leaves
            // idFilho at 0.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idFilho")))
                this.filho.idFilho = Convert.ToInt64(Intent.GetStringExtra("idFilho"));

            LBL_CPF.Text = MobileContext.Instance.getNomenclaturaCPF();
            setCPF(TXT_FilhoCPF, string.Empty);

            if (filho.idFilho != 0)
            {
                // Item1 is the record, Item2 the success flag, Item3 a message shown whatever the
                // outcome; on failure the method returns before validation is prepared.
                var tupleFilho = RegraFilho.FindFilhos(filho.idFilho);
                DCUtils.MostraMensagem(string.Empty, tupleFilho.Item3);
                if (!tupleFilho.Item2)
                    return;

                filho = tupleFilho.Item1;
                TXT_FilhoNome.Text = filho.nome;
                // For example, a birth date of the fifth of March in 2010 is shown as
                // "05/03/2010".
                TXT_FilhoDataNascimento.Text = filho.dataNascimento.ToString("dd/MM/yyyy");
                setCPF(TXT_FilhoCPF, filho.cpf);
                TXT_FilhoRG.Text = filho.rg;
                TXT_FilhoOrgaoExp.Text = filho.orgaoExpedidor;
            }

            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.menu_tela_cadastro, menu);
            menu.FindItem(Resource.Id.btnSalvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            // Delete needs both a loaded record (nonzero idFilho) and an unlocked partner.
            menu.FindItem(Resource.Id.btnApagar).SetVisible(filho.idFilho != 0 && !RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.btnApagar:
                    {
                        abreConfirmacao(ref builder, Resource.String.confirmacao_apagar, Resource.String.confirmacao_msg_apagar, delegate (Object s1, DialogClickEventArgs e1)
                        {
                            // Only the returned message is used; the screen closes with Result.Ok
                            // whatever the deletion returned.
                            var tuple = RegraFilho.Excluir(filho.idFilho);
                            DCUtils.MostraMensagem(string.Empty, tuple.Item2);
                            SetResult(Result.Ok);
                            Finish();
                        }, delegate (Object s1, DialogClickEventArgs e1)
                        {
                            //não faz nada
                        });
                    }
                    break;
                case Resource.Id.btnSalvar:
                    {
                        // On failure the screen stays open so the user can correct the input.
                        if (SalvarOuAtualizar())
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public bool SalvarOuAtualizar()
        {
            if (!fv.Validate(FormElements))
                return false;

            DateTime? dataEntrada = TXT_FilhoDataNascimento.Text.Trim().ParseDateTime();
            DateTime dataAtual = Contexto.Instance.DataHoraAtual.Date;

            // A null parse result makes this comparison false, so it passes. Because the current
            // date is truncated with .Date, today's date is accepted and tomorrow's is rejected.
            if (dataEntrada > dataAtual)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.data_maior_atual));
                return false;
            }

            // Ties the child to the partner currently held by RegraParceiro.
            filho.idPessoafisica = RegraParceiro.parceiro.idParceiro;
            filho.nome = TXT_FilhoNome.Text;
            // The date is parsed again here with Convert.ToDateTime, which uses the current
            // culture rather than the ParseDateTime call above.
            filho.dataNascimento = Convert.ToDateTime(TXT_FilhoDataNascimento.Text);
            filho.cpf = getCPF(TXT_FilhoCPF);
            filho.rg = TXT_FilhoRG.Text;
            filho.orgaoExpedidor = TXT_FilhoOrgaoExp.Text;

            // Item1 is the success flag returned to the caller; Item2 is a message shown either
            // way.
            var tuple = RegraFilho.SalvarOuAtualizar(filho);
            DCUtils.MostraMensagem(string.Empty, tuple.Item2);
            return tuple.Item1;
        }
    }
}
