using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.propriedade
{
    /// <summary>
    /// Plot form of a property (extras idParceiro, idPropriedade as strings; idTalhao when an
    /// existing plot is edited). A new plot is created in the configured area unit and linked to
    /// the property's land tie; a plot without linked records can be removed.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Label = "TalhaoActivity")]
    public class TalhaoActivity : CRMActivity
    {
        private long idPropriedade;
        private long? idTalhao;
        private Talhao talhao;

        private IPropriedadeRepository repProp = PropriedadeRepository.Instance;

        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ovTBL_Parent);
        private CustomFormEditText ovTXT_Descricao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Descricao);
        private CustomFormEditText ovTXT_Area => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Area);
        private CustomFormEditText ovTXT_AreaCultivavel => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaCultivavel);

        public TalhaoActivity() : base(Resource.Layout.form_talhao, "", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.form_talhao);

            idPropriedade = Convert.ToInt64(Intent.GetStringExtra("idPropriedade") ?? "0");
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idTalhao")))
                idTalhao = Convert.ToInt64(Intent.GetStringExtra("idTalhao"));

            FormElements = el.ItensMenu(ovTBL_Parent);
            fv.PrepareValidation(FormElements);

            if (idTalhao.HasValue)
            {
                talhao = repProp.findTalhao(idTalhao.Value);
                if (talhao != null)
                {
                    ovTXT_Descricao.Text = talhao.descricao;
                    ovTXT_Area.Text = talhao.area.ToString();
                    ovTXT_AreaCultivavel.Text = talhao.cultivavel?.ToString();
                }
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form, menu);
            menu.FindItem(Resource.Id.menu_add).SetVisible(false);
            menu.FindItem(Resource.Id.menu_remove).SetVisible(talhao != null);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_save:
                    Salvar();
                    break;
                case Resource.Id.menu_remove:
                    Excluir();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void Salvar()
        {
            if (!fv.Validate(FormElements))
                return;
            try
            {
                decimal area = ovTXT_Area.Text.ToDecimal().GetValueOrDefault();
                decimal cultivavel = ovTXT_AreaCultivavel.Text.ToDecimal().GetValueOrDefault();
                if (talhao != null)
                {
                    repProp.updateTalhao(talhao.idTalhao, ovTXT_Descricao.Text.Trim(), area, talhao.idTipoDeArea, cultivavel);
                }
                else
                {
                    long? idVinculoImobiliario = repProp.findPropriedadeDoGrupoNaoBloqueadas(idPropriedade)?.idVinculoImobiliario;
                    long? novoTalhao = repProp.insertTalhao(ovTXT_Descricao.Text.Trim(), area, UnidadeDeMedidaArea(), null, cultivavel);
                    if (novoTalhao.HasValue && idVinculoImobiliario.HasValue)
                        repProp.insertVinculoImobiliarioTalhao(novoTalhao.Value, idVinculoImobiliario.Value);
                }
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, ex.Message, DCMessagePosition.Bottom);
            }
        }

        /// <summary>A plot that other records use stays; the user is told why.</summary>
        private void Excluir()
        {
            if (repProp.findTalhaoTemVinculo(talhao.idTalhao))
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.talhao_possui_vinculo), DCMessagePosition.Bottom);
                return;
            }
            abreConfirmacao(Resource.String.titulo_confirmacao, Resource.String.certeza_que_deseja_excluir, (s1, e1) =>
            {
                repProp.deleteVinculoImobiliarioTalhao(talhao.idTalhao);
                repProp.deleteTalhao(talhao.idTalhao);
                SetResult(Result.Ok);
                Finish();
            }, (s1, e1) => { });
        }

        /// <summary>
        /// The area unit as the property screen picks it: the AREA configuration, else the AREA
        /// parameter, else the logged-in user's area unit.
        /// </summary>
        private static long UnidadeDeMedidaArea()
        {
            string configArea = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
            if (!string.IsNullOrEmpty(configArea))
                return Convert.ToInt64(configArea);
            string areaPadrao = DCParametro.getParameterValue("AREA");
            if (!string.IsNullOrEmpty(areaPadrao))
                return Convert.ToInt64(areaPadrao);
            return MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
        }
    }
}
