/*
 * Screen for creating or editing a justification attached to the current visit. An intent extra
 * "idJustificativa" selects an existing record, which PreencheTela loads from the repository;
 * without that extra a new Justificativa is started. The type is picked from a popup list loaded
 * in the background. Saving validates the form, copies the fields into justificativa and hands it
 * to the repository. Save and delete are offered only while the current visit may still be edited
 * retroactively.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.justificativa;
using com.pelnedex.crm.domain.tipodejustificativa;
using com.pelnedex.crm.arquitetura.repository.tipodejustificativa;
using com.pelnedex.crm.arquitetura.repository.justificativa;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.pedido
{
    [Activity(Label = "JustificativaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PedidoJustificativaActivity : CRMActivity
    {
        private JustificativaRepository justificativaRep = JustificativaRepository.Instance;
        private TipoDeJustificativa tipoDeJustificativa;
        private Justificativa justificativa;
        private List<TipoDeJustificativa> listTipoDeJustificativa;
        /// <summary>
        /// Evaluated once, when the activity object is constructed, from the visit in
        /// RegraAtendimento.atendimento; later changes to that visit are not reflected here.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// Each access calls FindViewById again; the view is not cached.
        /// </summary>
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovXPECIFICOJUSTIFICATIVATL_Parent); } }
        private EditText ovTXT_TipoDeJustificativa { get { return FindViewById<EditText>(Resource.Id.ovXPECIFICOJUSTIFICATIVATXT_TipoDeJustificativa); } }
        private EditText ovTXT_Observacao { get { return FindViewById<EditText>(Resource.Id.ovXPECIFICOJUSTIFICATIVATXT_Observacao); } }

        public PedidoJustificativaActivity() : base(Resource.String.justificativa, string.Empty, false)
        {
            //Não faz nada aqui
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stops right after the base setup when the activity is already closing, before any
            // layout is set.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.pedido_justificativa_activity);

            // The id arrives as a string and is parsed with Convert.ToInt64; a non-numeric value
            // throws at this point.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("idJustificativa")))
            {
                justificativa = new Justificativa { idJustificativa = Convert.ToInt64(Intent.GetStringExtra("idJustificativa")) };
            }
            else
            {
                justificativa = new Justificativa();
            }

            PreencheTela();
            // AssociaValoresCampos validates against FormElements, so it must be set here before
            // any save is attempted.
            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

            ovTXT_TipoDeJustificativa.Click += OvTXT_TipoDeJustificativa_Click;
        }

        /// <summary>
        /// The type list is fetched again on every tap, off the UI thread, and the popup opens only
        /// after the list arrives.
        /// </summary>
        async void OvTXT_TipoDeJustificativa_Click(object sender, System.EventArgs e)
        {
            //Carregando TipoDeJustificativa
            listTipoDeJustificativa = await DroidUtils.ExecuteTask(() =>
            {
                return TipoDeJustificativaRepository.Instance.findTipoJustificativa();
            });

            abreSeletorPopup(Resource.String.tipo_de_justificativa, (IList)listTipoDeJustificativa, (View)sender, (s1, e1) =>
            {
                // The chosen row comes back as a Java object and is cast to the domain type. Both
                // tipoDeJustificativa and the field text are updated, and AssociaValoresCampos
                // later reads the id from tipoDeJustificativa.
                Java.Lang.Object itemPosicao = e1.Parent.GetItemAtPosition(e1.Position);
                tipoDeJustificativa = ObjectTypeHelper.Cast<TipoDeJustificativa>(itemPosicao);
                ovTXT_TipoDeJustificativa.Text = tipoDeJustificativa.descricao;

            }, () => { return DBNull.Value; });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.menu_form, menu);
            menu.FindItem(Resource.Id.action_save).SetVisible(permiteEditarAtendimentoRetroativo);

            // Delete appears only for a stored record (id other than -1), while retroactive
            // editing is allowed, and when the record is not flagged PainelAtendimentos.
            menu.FindItem(Resource.Id.action_delete).SetVisible(justificativa.idJustificativa != -1 && permiteEditarAtendimentoRetroativo && !justificativa.PainelAtendimentos);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.action_delete:

                    //Confirmar Exclusão
                    EventHandler<DialogClickEventArgs> ConfirmarExcluir = delegate (object s1, DialogClickEventArgs e1)
                    {
                        // The screen closes only when the repository reports that the deletion
                        // succeeded; otherwise it stays open.
                        if (justificativaRep.Excluir(justificativa.idJustificativa))
                            Finish();
                    };

                    //Não Confirmar Exclusão
                    EventHandler<DialogClickEventArgs> NaoConfirmarExcluir = delegate (object s1, DialogClickEventArgs e1)
                    {
                    };

                    //Abre confirmação de exclusão
                    abreConfirmacao(Resource.String.confirmacao, Resource.String.confirmacao_excluir, ConfirmarExcluir, NaoConfirmarExcluir);
                    break;

                case Resource.Id.action_save:
                    // If validation or the repository save fails, the screen stays open.
                    if (Salvar())
                        Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        //Método chamado para preencher os campos na tela com os dados vindos no objeto
        private void PreencheTela()
        {
            // An id of -1 marks a record that is not yet stored, so there is nothing to load and
            // the fields stay blank.
            if (justificativa.idJustificativa != -1)
            {
                // The whole object is replaced by the stored record, which discards the id-only
                // placeholder built in OnCreate.
                justificativa = justificativaRep.findJustificativa(justificativa.idJustificativa);

                InicializaSeletores();
                ovTXT_TipoDeJustificativa.Text = justificativa.tipoDeJustificativa;
                ovTXT_Observacao.Text = justificativa.observacao;
            }
        }

        // Inicializa os seletores para a edição da justificativa.
        private void InicializaSeletores()
        {
            // Rebuilds the selected type from the stored record, so saving without opening the
            // picker keeps the current type; AssociaValoresCampos reads its id from this field.
            tipoDeJustificativa = new TipoDeJustificativa();
            tipoDeJustificativa.idTipoDeJustificativa = justificativa.idTipoDeJustificativa;
            tipoDeJustificativa.descricao = justificativa.tipoDeJustificativa;
        }

        private bool AssociaValoresCampos()
        {
            //valida requeridos
            if (!fv.Validate(FormElements))
            {
                // On a failed validation nothing is copied into justificativa.
                return false;
            }

            //soma para não dar erro de preenchimento
            ovTL_Parent.RequestFocus();

            // The record is tied to the current visit at save time, not at the time the screen
            // opened.
            justificativa.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
            justificativa.idTipoDeJustificativa = tipoDeJustificativa.idTipoDeJustificativa;
            justificativa.observacao = ovTXT_Observacao.Text;

            return true;
        }

        //Concentra as chamadas de salvar para em facilitar as mudanças
        private bool Salvar()
        {
            //Salva
            return AssociaValoresCampos() && justificativaRep.Salvar(justificativa);
        }
    }
}
