using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Delivery information of the order item open in PVPedidoItemActivity: the delivery branch
    /// (among the user's branches) and the expected delivery date, or, when the order configuration
    /// asks for detailed deliveries, the list of planned deliveries
    /// (ConsultaPVPedidoEntregaDetalhadaActivity). Saving writes them into the item and returns Ok;
    /// with the extra "DesativarCampos" the screen only shows them.
    /// </summary>
    [Activity(Label = "PVPedidoInformacaoEntregaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PVPedidoInformacaoEntregaActivity : CRMActivity
    {
        private CustomFormEditText ovTXT_FilialEntrega => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PVPedidoItemFilialEntrega);
        private EditText ovTXT_DataPrevisaoEntrega => FindViewById<EditText>(Resource.Id.ovTXT_PVPedidoItemDataPrevisaoEntrega);
        private TableRow ovTR_DataPrevisaoEntrega => FindViewById<TableRow>(Resource.Id.ovTR_PVPedidoItemDataPrevisaoEntrega);
        private Button ovBTN_EntregaDetalhada => FindViewById<Button>(Resource.Id.ovBTN_PVPedidoItemEntregaDetalhada);

        private bool desativarCampos;
        private Filial filialEntrega;
        private List<Filial> filiais;

        public PVPedidoInformacaoEntregaActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pvpedido_informacao_entrega);

            desativarCampos = Intent.GetBooleanExtra("DesativarCampos", false);
            var pvPedidoItem = PVPedidoItemActivity.pvPedidoItem;

            var configurador = await new ConfiguradorGeralDePedidoBO().GetByIDGrupoEmpresarialAsync();
            bool detalhada = configurador?.InformarPrevisaoDeEntregaItens == InformarPrevisaoDeEntregaItens.Detalhada;
            ovTR_DataPrevisaoEntrega.Visibility = detalhada ? ViewStates.Gone : ViewStates.Visible;
            ovBTN_EntregaDetalhada.Visibility = detalhada ? ViewStates.Visible : ViewStates.Gone;

            filiais = await new FilialBO().GetFiliaisVinculadasAoUsuarioAsync(Contexto.Instance.IDUsuario);
            filialEntrega = pvPedidoItem.FilialEntregaEntidade ?? filiais.Find(f => f.IDFilial == pvPedidoItem.IDFilialEntrega);
            ovTXT_FilialEntrega.Text = filialEntrega?.DescricaoLocal;
            ovTXT_DataPrevisaoEntrega.Text = pvPedidoItem.DataPrevisaoEntrega?.ToShortDateString();

            ovTXT_FilialEntrega.Enabled = ovTXT_DataPrevisaoEntrega.Enabled = !desativarCampos;
            ovTXT_FilialEntrega.Click += OvTXT_FilialEntrega_Click;
            ovTXT_DataPrevisaoEntrega.Click += OvTXT_DataPrevisaoEntrega_Click;
            ovBTN_EntregaDetalhada.Click += (s, e) => DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaPVPedidoEntregaDetalhadaActivity)));
        }

        private void OvTXT_FilialEntrega_Click(object sender, EventArgs e)
        {
            abreSeletorPopup(Resource.String.pvpedido_filial_entrega, filiais, (View)sender, (s1, e1) =>
            {
                filialEntrega = filiais[e1.Position];
                ovTXT_FilialEntrega.Text = filialEntrega.DescricaoLocal;
            });
        }

        private void OvTXT_DataPrevisaoEntrega_Click(object sender, EventArgs e)
        {
            var data = ovTXT_DataPrevisaoEntrega.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            new DatePickerDialog(this, (picker, arg) => ovTXT_DataPrevisaoEntrega.Text = arg.Date.ToShortDateString(), data.Year, data.Month - 1, data.Day).Show();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(!desativarCampos && !PVPedidoController.ModoVisualizacao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar)
            {
                var pvPedidoItem = PVPedidoItemActivity.pvPedidoItem;
                if (filialEntrega != null)
                {
                    pvPedidoItem.FilialEntregaEntidade = filialEntrega;
                    pvPedidoItem.IDFilialEntrega = filialEntrega.IDFilial;
                }
                if (ovTR_DataPrevisaoEntrega.Visibility == ViewStates.Visible)
                    pvPedidoItem.DataPrevisaoEntrega = ovTXT_DataPrevisaoEntrega.Text.ParseDateTime();

                SetResult(Result.Ok);
                Finish();
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
