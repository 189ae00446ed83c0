/*
 * Edits or creates a machine need for the current work: a product class and the hours required.
 * OnCreate builds the record from an optional "idObraMaquina" extra, where −1 means new.
 * PreencheTela loads an existing record into the fields before the form is set up for validation.
 * Save validates through AssociaValoresCampos, copies the fields into the record, persists it
 * through RegraObraMaquina and finishes on success. Back offers to save when the form is invalid
 * or the record has changed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.obramaquina;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Interop;
using System;
using System.Collections.Generic;
using static System.DCExtension;
using System.Threading.Tasks;
using Android.Widget;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.obramaquina;

namespace com.pelnedex.crm.activities.obra
{
    [Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, Label = "ObraMaquinaActivity")]
    public class ObraMaquinaActivity : CRMActivity
    {
        #region [INICIALIZAÇÃO]

        /// <summary>
        /// idObraMaquina −1 marks a new record. The field becomes null if loading an existing
        /// record fails.
        /// </summary>
        ObraMaquina obraMaquina;
        /// <summary>
        /// Set by InicializaSeletores when loading or by the picker, and read by
        /// AssociaValoresCampos when saving.
        /// </summary>
        ClasseProduto classeProduto;
        IMenu iMenu;
        List<ClasseProduto> listSeletorClasseDeProduto;

        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private CustomFormEditText ovTXT_ClasseDeProduto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ClasseDeProduto);
        private CustomFormEditText ovTXT_VolumeHorasNecessarias => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_VolumeHorasNecessarias);

        public ObraMaquinaActivity() : base(Resource.String.ObraMaquinaActivity) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ObraMaquina);

            // Convert.ToInt64 throws on a non-numeric extra.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idObraMaquina")))
                obraMaquina = new ObraMaquina() { idObraMaquina = Convert.ToInt64(Intent.GetStringExtra("idObraMaquina")) };
            else
                obraMaquina = new ObraMaquina() { idObraMaquina = -1 };

            // The fields are filled before the form elements are collected and prepared for
            // validation.
            await PreencheTela();

            FormElements = el.ItensMenu(ovTL_Parent, false);
            fv.PrepareValidation(FormElements);

            // The picker handler is attached only after loading, so taps during the load do
            // nothing.
            ovTXT_ClasseDeProduto.Click += OvTXT_ClasseDeProduto_Click;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.atividade_menu_opcoes, menu);
            menu.FindItem(Resource.Id.action_save).SetVisible(true);
            menu.FindItem(Resource.Id.action_remover).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_remover:
                    // The screen closes only when the deletion reports success. The second handler
                    // makes cancel a no-op.
                    abreConfirmacao(Resource.String.pergunta_remover, Resource.String.remover_maquina, (s1, e1) =>
                    {
                        if (obraMaquina != null && RegraObraMaquina.ExcluirObraMaquina(obraMaquina.idObraMaquina))
                            Finish();

                    }, (s1, e1) => { });
                    break;
                case Resource.Id.action_save:
                    Salvar((salvou) =>
                    {
                        if (salvou)
                        {
                            Finish();
                        }
                    });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion

        /// <summary>
        /// The callback gets false when validation fails, otherwise the save result. While saving,
        /// the save item is disabled so it cannot be triggered twice.
        /// </summary>
        private async void Salvar(Action<bool> callback = null)
        {
            bool retorno = AssociaValoresCampos();
            if (retorno)
            {
                ControlesDaTela(false);
                bool salvou = await RegraObraMaquina.SalvarObraMaquina(obraMaquina);
           
                ControlesDaTela(true);
                callback?.Invoke(salvou);
            }
            else
            {
                callback?.Invoke(false);
            }
        }

        private async void OvTXT_ClasseDeProduto_Click(object sender, EventArgs e)
        {
            // Loads the product classes for the current work through EditTextTask around the
            // tapped field, and keeps them for the picker.
            var result = await DroidUtils.EditTextTask(async () => await RegraObraMaquina.GetClasseDeProdutoPorDescricaoGrupoMaquinas(RegraObra.obra.idObra), (EditText)sender);
            listSeletorClasseDeProduto = result;

            abreSeletorPopupLimitadoAsync(GetString(Resource.String.escolha_classe_produto), listSeletorClasseDeProduto,
             (View)sender, (s1, e1) =>
             {
                 var item = e1.Parent.GetItemAtPosition(e1.Position);
                 // The chosen class is stored for saving and shown in the field.
                 classeProduto = item.Cast<ClasseProduto>();
                 ((EditText)sender).Text = classeProduto.descricao;
             });
        }

        private void ControlesDaTela(bool liberarControles)
        {
            SetProgressBarIndeterminateVisibility(!liberarControles);
            iMenu?.FindItem(Resource.Id.action_save).SetEnabled(liberarControles);
        }

        private bool AssociaValoresCampos()
        {
            // Moves focus off the field being edited before validating.
            ovTL_Parent.RequestFocus();

            // No values are copied when the record is missing or validation fails.
            if (obraMaquina == null || !fv.Validate(FormElements))
            {
                return false;
            }

            obraMaquina.idObra = RegraObra.obra.idObra;
            obraMaquina.idClasseDeProduto = classeProduto.idClasseProduto;
            obraMaquina.quantidadeHoras = ovTXT_VolumeHorasNecessarias.Text.ToDecimal();

            return true;
        }

        private async Task PreencheTela()
        {
            if (obraMaquina.idObraMaquina != -1)
            {
                obraMaquina = await ObraMaquinaRepository.Instance.GetObraMaquina(obraMaquina.idObraMaquina);
                if (obraMaquina == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.erro_dados), DCMessagePosition.Bottom);
                    return;
                }

                ovTXT_ClasseDeProduto.Text = obraMaquina.classeDeProduto;
                ovTXT_VolumeHorasNecessarias.Text = obraMaquina.quantidadeHoras?.ToMilhar();

                InicializaSeletores(obraMaquina);
            }
        }

        private void InicializaSeletores(ObraMaquina obraMaquina)
        {
            // Rebuilds the selection from the stored id and description, so saving without
            // reopening the picker keeps the class.
            classeProduto = new ClasseProduto() { idClasseProduto = obraMaquina.idClasseDeProduto, descricao = obraMaquina.classeDeProduto };
        }

        /// <summary>
        /// The prompt opens when the form is invalid, or when it is valid and AlterouRegistro
        /// reports a change. Field values are copied into the record before that comparison.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (obraMaquina == null)
            {
                base.OnBackPressed();
                return;
            }

            bool retorno = !AssociaValoresCampos();
            if (!retorno)
            {
                retorno = await RegraObraMaquina.AlterouRegistro(obraMaquina);
            }

            if (retorno)
            {
                // Yes saves and leaves only if the save succeeded. No leaves without saving.
                abreConfirmacao(Resource.String.pergunta_remover, Resource.String.desejasalvarantessair, (s, a) =>
                {
                    Salvar((salvou) =>
                   {
                       if (salvou)
                       {
                           base.OnBackPressed();
                       }
                   });
                }, (s, a) =>
                {
                    base.OnBackPressed();
                });
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Same exported name as the map-type handler on the sketch screen; here it does nothing.
        /// </summary>
        [Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {

        }
    }
}
