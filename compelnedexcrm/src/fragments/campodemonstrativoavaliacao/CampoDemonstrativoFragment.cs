/*
 * Shows one demonstration field record read-only for evaluation. OnCreate reads the record id from
 * the host activity's intent, loads the record through CampoDemonstrativoBO under a progress
 * dialog and copies its values into the form's text boxes. OnCreateView inflates the layout once,
 * caches it in view, and hands its form elements to the activity for validation. After loading,
 * labels holding the MEDIDA_AREA or MEDIDA_PRODUTIVIDADE placeholders are rewritten with the
 * configured units. Any load or fill failure shows the exception message and finishes the host
 * activity.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using com.pelnedex.crm.activities.campodemonstrativo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras;
using CRM.Regras.regras;
using CRMSync.Client;
using Microcharts.Droid;
using Java.Lang;
using CommunityToolkit.Mvvm.Messaging;
using Microcharts;
using Microsoft.Extensions.Logging;
using CRM.Entidades.container;
using System.Linq;
using System;
using System.Threading.Tasks;
using CRM;
namespace com.pelnedex.crm.fragments.campodemonstrativoavaliacao
{
    public class CampoDemonstrativoFragment : CRMFragment
    {

        /// <summary>
        /// Taken from the "IDCampoDemonstrativo" intent extra; -1 means the extra was absent, and
        /// then nothing is loaded.
        /// </summary>
        private long IDCampoDemonstrativo;
        private View view;
        /// <summary>
        /// Casts the host activity on every access, so hosting this fragment in any other activity
        /// type throws InvalidCastException.
        /// </summary>
        private CampoDemonstrativoAvaliacaoPrincipalActivity activity => (CampoDemonstrativoAvaliacaoPrincipalActivity)base.newActivity;

        /// <summary>
        /// Each control property runs a fresh FindViewById on the cached view, so reading one while
        /// view is still null throws NullReferenceException.
        /// </summary>
        private TableLayout ovTL_Parent { get => view.FindViewById<TableLayout>(Resource.Id.ovTL_Parent); }


        private EditText ovTXT_Codigo { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Codigo); }
        private EditText ovTXT_Status { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Status); }
        private EditText ovTXT_Parceiro { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Parceiro); }
        private EditText ovTXT_Contato { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Contato); }
        private EditText ovTXT_CpfCnpj { get => view.FindViewById<EditText>(Resource.Id.ovTXT_CpfCnpj); }
        private EditText ovTXT_Propriedade { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Propriedade); }
        private EditText ovTXT_AreaTotalPropriedade { get => view.FindViewById<EditText>(Resource.Id.ovTXT_AreaTotalPropriedade); }
        private EditText ovTXT_AreaCampoDemonstrativo { get => view.FindViewById<EditText>(Resource.Id.ovTXT_AreaCampoDemonstrativo); }
        private EditText ovTXT_Endereco { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Endereco); }
        private EditText ovTXT_Cidade { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Cidade); }
        private EditText ovTXT_Regiao { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Regiao); }
        private EditText ovTXT_Email { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Email); }
        private EditText ovTXT_Telefone { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Telefone); }
        private EditText ovTXT_Canal { get => view.FindViewById<EditText>(Resource.Id.ovTXT_Canal); }

        public override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            base.HasOptionsMenu = true;
            IDCampoDemonstrativo = activity.Intent.GetLongExtra("IDCampoDemonstrativo", -1);
            if (IDCampoDemonstrativo != -1)
            {
                await PreencheTela();
            }

            // The label rewrite below needs the inflated view; if it is still null here, the
            // rewrite is skipped.
            if (view == null)
                return;
            foreach (var item in el.ItensMenu(ovTL_Parent, true, true, true))
            {
                // A label such as "Area (MEDIDA_AREA)" gets the placeholder replaced by the
                // configured area unit; the productivity placeholder uses the sigla of the
                // configured productivity unit.
                if (item.Label.Text.Contains("MEDIDA_AREA"))
                {
                    item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig(), true);
                }

                if (item.Label.Text.Contains("MEDIDA_PRODUTIVIDADE"))
                {
                    item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla, true);
                }
            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                // Inflation happens only on the first call, so form elements and validation are
                // prepared once and later calls return the same view.
                view = inflater.Inflate(Resource.Layout.avaliacao_campodemonstrativo_main_layoutdados, container, false);
                // The activity keeps the form elements so its formValidation can check them;
                // PrepareValidation needs the list assigned first.
                activity.elementForm = activity.elementsLayout.ItensMenu(ovTL_Parent);
                activity.formValidation.PrepareValidation(activity.elementForm);
            }

            return view;
        }

        private CampoDemonstrativoBO campoDemonstrativoBO = new CampoDemonstrativoBO();

        private CampoDemonstrativo campoDemonstrativo = new CampoDemonstrativo();

        private async Task PreencheTela()
        {
            // The dialog is dismissed in the finally block, so it closes whether the load succeeds
            // or throws.
            TransparentProgressDialog tpd = new TransparentProgressDialog(activity, Resource.Style.TPDMargin36);
            tpd.Show();
            try
            {
                campoDemonstrativo = await campoDemonstrativoBO.GetAsyncParaAvaliacao(IDCampoDemonstrativo);

                await PreencheTelaCampoDmonstrativo();
            }
            catch (System.Exception ex)
            {
                // A failed load closes the whole screen instead of leaving an empty form, then
                // shows the exception text at the bottom.
                activity.Finish();
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.bottom);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
        /// <summary>
        /// Has no await, so it runs synchronously; a null record leaves every field blank.
        /// </summary>
        private async Task PreencheTelaCampoDmonstrativo()
        {
            try
            {
                if (campoDemonstrativo != null)
                {
                    ovTXT_Codigo.Text = campoDemonstrativo.Codigo;
                    // ParceiroEntidade and Situacao are read without null checks; if either is
                    // null the exception goes to the catch below, which closes the screen.
                    ovTXT_Parceiro.Text = campoDemonstrativo.ParceiroEntidade.Descricao;
                    ovTXT_Status.Text = campoDemonstrativo.Situacao.GetEnumDescription();
                    ovTXT_Contato.Text = campoDemonstrativo.Contato;
                    // tipoPessoa 0 shows the legal-entity cgc; any other value shows the
                    // individual cpf. A missing pessoaJuridica or pessoaFisica leaves the box
                    // empty.
                    ovTXT_CpfCnpj.Text = campoDemonstrativo.ParceiroEntidade.tipoPessoa == 0
                     ? campoDemonstrativo.ParceiroEntidade.pessoaJuridica?.cgc
                     : campoDemonstrativo.ParceiroEntidade.pessoaFisica?.cpf;
                    ovTXT_Propriedade.Text = campoDemonstrativo.PropriedadeEntidade?.descricao;
                    // areaTotal is nullable, so a missing property or area yields null text rather
                    // than "0".
                    ovTXT_AreaTotalPropriedade.Text = campoDemonstrativo.PropriedadeEntidade?.areaTotal?.ToString();
                    ovTXT_AreaCampoDemonstrativo.Text = campoDemonstrativo.AreaCampoDemonstrativo.ToString();
                    ovTXT_Endereco.Text = campoDemonstrativo.Endereco;
                    ovTXT_Cidade.Text = campoDemonstrativo.CidadeEntidade?.Descricao;
                    ovTXT_Regiao.Text = campoDemonstrativo.RegiaoEntidade?.Nome;
                    ovTXT_Email.Text = campoDemonstrativo.Email;
                    ovTXT_Telefone.Text = campoDemonstrativo.Telefone;
                    ovTXT_Canal.Text = campoDemonstrativo.ParceiroCanalEntidade?.Descricao;
                }
            }
            catch (System.Exception ex)
            {
                // Here the message is shown before the activity finishes, the reverse of the order
                // in PreencheTela.
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.bottom);
                activity.Finish();
            }
        }
    }
}
