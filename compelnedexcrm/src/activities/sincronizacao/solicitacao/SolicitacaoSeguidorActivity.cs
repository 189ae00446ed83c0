/*
 * Edits one follower entry, a user plus a feedback flag, of the current request held in
 * RegraSolicitacao.solicitacao. The record id comes from the intent, with -1 meaning a new entry.
 * PreencheTela loads the stored entry and rebuilds usuario, the picker replaces usuario, and
 * AssociaValoresCampos copies usuario and the checkbox into solicitacaoSeguidor before the
 * repository saves it. Back navigation compares the edited record with the stored one and offers
 * to save, and the discard item removes the entry.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Result = Android.App.Result;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.solicitacaoproduto;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.repository.solicitacaoproduto;
using com.pelnedex.crm.arquitetura.repository.solicitacaoseguidor;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    [Activity(Label = "SolicitacaoSeguidorActivity", ConfigurationChanges = (ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class SolicitacaoSeguidorActivity : CRMActivity
    {
        #region Varíaveis

        private SolicitacaoSeguidor solicitacaoSeguidor;

        private Usuario usuario;

        private List<Usuario> listSeletorUsuario;

        #endregion

        #region Campos da interface
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTLPrincipal);
        private EditText ovTXT_Seguidor => FindViewById<EditText>(Resource.Id.ovTXT_Seguidor);
        private CheckBox ovCB_Feedback => FindViewById<CheckBox>(Resource.Id.ovCB_Feedback);
        #endregion

        #region Constructor
        public SolicitacaoSeguidorActivity() : base(Resource.String.sincronizacao_solicitacao_seguidor_fragment_title, string.Empty, false, false) { }
        #endregion

        #region Methods
        #region Override
        async protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity()) { return; }

            SetContentView(Resource.Layout.solicitacao_seguidor_editar_fragment);

            // A missing or empty extra makes a new entry with id -1; any other value is parsed by
            // Convert.ToInt64, which throws on non-numeric text.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSolicitacaoSeguidor")))
            {
                solicitacaoSeguidor = new SolicitacaoSeguidor()
                {
                    IDSolicitacaoSeguidor = Convert.ToInt64(Intent.GetStringExtra("IDSolicitacaoSeguidor"))
                };
            }
            else
            {
                solicitacaoSeguidor = new SolicitacaoSeguidor()
                {
                    IDSolicitacaoSeguidor = -1
                };
            }

            // Awaited before FormElements is collected, so the validation setup sees the loaded
            // values.
            await PreencheTela();

            FormElements = el.ItensMenu(ovTL_Parent, false, true, false);
            fv.PrepareValidation(FormElements, false, true);

            ovTXT_Seguidor.Click += OvTXT_Seguidor_Click;

            // VerificaSeBloqueiaEdicao uses menuOption, so it runs through executeAfterLoadMenu
            // instead of directly here.
            this.executeAfterLoadMenu = new Action(() =>
            {
                VerificaSeBloqueiaEdicao();
            });
        }

        async private void OvTXT_Seguidor_Click(object sender, EventArgs e)
        {
            // Only the users the repository reports as available followers for the current request
            // are offered, and the choice replaces usuario.
            listSeletorUsuario = await DroidUtils.EditTextTask(() => { return SolicitacaoSeguidorRepository.Instance.GetSeguidoresDisponiveisAsync(RegraSolicitacao.solicitacao.IDSolicitacao); }, sender);

            abreSeletorPopup(Resource.String.label_produto, listSeletorUsuario, (View)sender, (s1, e1) =>
            {
                Java.Lang.Object objeto = e1.Parent.GetItemAtPosition(e1.Position);
                usuario = ObjectTypeHelper.Cast<Usuario>(objeto);
                ((TextView)sender).Text = usuario.nome;
            }, () =>
            {
                return System.DBNull.Value;
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) { return false; }

            MenuInflater.Inflate(Resource.Menu.layout_confirm, menu);
            menu.FindItem(Resource.Id.ic_confirm).SetVisible(true);
            menu.FindItem(Resource.Id.ic_discard).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ic_discard:
                    {
                        this.abreConfirmacao(Resource.String.confirmacao_atencao, Resource.String.msg_deletar, (s1, e1) =>
                        {
                            // When no record was loaded the screen closes without deleting
                            // anything; otherwise it closes only if Remover reports success.
                            if (solicitacaoSeguidor is null || SolicitacaoSeguidorRepository.Instance.Remover(solicitacaoSeguidor.IDSolicitacaoSeguidor))
                            {
                                Finish();
                            }
                        }, (s1, e1) =>
                        {
                        });
                        break;
                    }
                case Resource.Id.ic_confirm:
                    Salvar((salvou) =>
                    {
                        if (salvou) { Finish(); }
                    });
                    break;

            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region Salvar
        private void Salvar(Action<bool> callback = null)
        {
            if (AssociaValoresCampos())
            {
                // Saves synchronously on the calling thread, with no progress state and without
                // first storing the parent request.
                var success = SolicitacaoSeguidorRepository.Instance.Salvar(solicitacaoSeguidor);
                callback?.Invoke(success);
            }
            else { callback?.Invoke(false); }
        }
        #endregion

        /// <summary>
        /// Método responsável por associar os valores dos campos da tela ao objeto Solicitacao
        /// </summary>
        private bool AssociaValoresCampos()
        {
            ovTL_Parent.RequestFocus();
            if (!fv.Validate(FormElements)) { return false; }
            // If no user was chosen, usuario is null and reading idUsuario throws; the catch turns
            // that into a false result, so Salvar reports failure.
            try
            {
                solicitacaoSeguidor.IDSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao;
                solicitacaoSeguidor.IDUsuario = usuario.idUsuario;
                solicitacaoSeguidor.Feedback = ovCB_Feedback.Checked;
            }
            catch (Exception)
            {
                return false;
            }


            return true;
        }

        async private Task PreencheTela()
        {
            // When the stored record is not found, a message is shown but the screen stays open
            // with solicitacaoSeguidor set to null, which OnBackPressed and the discard item both
            // check for.
            if (solicitacaoSeguidor.IDSolicitacaoSeguidor != -1)
            {
                solicitacaoSeguidor = await SolicitacaoSeguidorRepository.Instance.GetSolicitacaoSeguidorAsync(solicitacaoSeguidor.IDSolicitacaoSeguidor);

                if (solicitacaoSeguidor == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.msg_registro_nao_encontrado));
                    return;
                }

                ovTXT_Seguidor.Text = solicitacaoSeguidor.NomeUsuario;
                ovCB_Feedback.Checked = solicitacaoSeguidor.Feedback;

                // Rebuilds usuario from the stored entry, so saving works without opening the
                // picker again.
                usuario = new Usuario() { idUsuario = solicitacaoSeguidor.IDUsuario, nome = solicitacaoSeguidor.NomeUsuario };
            }
        }

        /// <summary>
        /// Locks the fields and hides the confirm, attachment and discard items when the parent
        /// request may not be edited.
        /// </summary>
        private void VerificaSeBloqueiaEdicao()
        {
            if (RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao))
            {
                fv.BloquearCampos(FormElements, true);
                menuOption.FindItem(Resource.Id.ic_confirm).SetVisible(false);
                menuOption.FindItem(Resource.Id.ic_attachment).SetVisible(false);
                menuOption.FindItem(Resource.Id.ic_discard).SetVisible(false);
            }
        }

        /// <summary>
        /// Reloads the entry from the repository after any returning activity, whatever the request
        /// or result code.
        /// </summary>
        async protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await PreencheTela();
        }
        async public override void OnBackPressed()
        {
            if (solicitacaoSeguidor is null) { base.OnBackPressed(); return; }

            // A failed validation counts as a change, and because of the || AlterouRegistro is not
            // awaited in that case; otherwise AssociaValoresCampos has already copied the screen
            // values into solicitacaoSeguidor before the comparison.
            var alterouRegistro = !AssociaValoresCampos() || await RegraSolicitacaoSeguidor.AlterouRegistro(solicitacaoSeguidor);

            if (alterouRegistro)
            {
                // Choosing to save goes back only when Salvar succeeds; declining goes back
                // without saving.
                this.abreConfirmacao(Resource.String.confirmacao_atencao, Resource.String.confirmacao_salvar, (s, a) =>
                {
                    {
                        Salvar((salvou) =>
                        {
                            if (salvou) { base.OnBackPressed(); }
                        });
                    }
                }, (s, a) => { base.OnBackPressed(); });
            }
            else { base.OnBackPressed(); }
        }
        #endregion
    }

}
