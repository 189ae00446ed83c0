using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// One guarantor of the order in PVPedidoController, new or the one of the extra
    /// "IDPVPedidoAvalista" (as ConsultaPVPedidoAvalistaActivity sends it). The guarantor is picked
    /// among the registered guarantors when the order's TipoAvalista is InterFisico, otherwise among
    /// the partner's guarantors; saving stores it on the order and closes the screen.
    /// </summary>
    [Activity(Label = "PVPedidoAvalistaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PVPedidoAvalistaActivity : CRMActivity
    {
        private CustomFormEditText ovTXT_Avalista => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PVPedidoAvalista);

        private PVPedidoAvalista pvPedidoAvalista;
        private bool interFisico => PVPedidoController.pvPedido.TipoAvalista == TipoAvalistaEnum.InterFisico;

        public PVPedidoAvalistaActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pvpedido_avalista);

            ovTXT_Avalista.Click += OvTXT_Avalista_Click;

            long idPVPedidoAvalista = Intent.GetLongExtra("IDPVPedidoAvalista", -1);
            pvPedidoAvalista = idPVPedidoAvalista == -1
                ? new PVPedidoAvalista { IDPVPedidoAvalista = -1, IDPVPedido = PVPedidoController.pvPedido.IDPVPedido }
                : PVPedidoController.pvPedido.Avalistas.FirstOrDefault(a => a.IDPVPedidoAvalista == idPVPedidoAvalista);

            await PreencheTela();
        }

        private async Task PreencheTela()
        {
            if (interFisico && pvPedidoAvalista.AvalistaEntidade == null && pvPedidoAvalista.IDAvalista > 0)
                pvPedidoAvalista.AvalistaEntidade = await new AvalistaBO().GetAsync(pvPedidoAvalista.IDAvalista);

            ovTXT_Avalista.Text = interFisico
                ? pvPedidoAvalista.AvalistaEntidade?.Nome
                : pvPedidoAvalista.ParceiroAvalistaEntidade?.AvalistaNome;
        }

        private async void OvTXT_Avalista_Click(object sender, EventArgs e)
        {
            try
            {
                IList avalistas = interFisico
                    ? (IList)(await new AvalistaBO().GetAllAsync()).ToList()
                    : new ParceiroAvalistaBO().GetListByParceiro(PVPedidoController.pvPedido.IDParceiro);

                abreSeletorPopup(Resource.String.pvpedido_avalista, avalistas, (View)sender, (s1, e1) =>
                {
                    var escolhido = avalistas[e1.Position];
                    if (escolhido is Avalista avalista)
                    {
                        pvPedidoAvalista.AvalistaEntidade = avalista;
                        pvPedidoAvalista.IDAvalista = avalista.IDAvalista;
                        ovTXT_Avalista.Text = avalista.Nome;
                    }
                    else if (escolhido is ParceiroAvalista parceiroAvalista)
                    {
                        pvPedidoAvalista.ParceiroAvalistaEntidade = parceiroAvalista;
                        pvPedidoAvalista.IDParceiroAvalista = parceiroAvalista.IDParceiroAvalista;
                        ovTXT_Avalista.Text = parceiroAvalista.AvalistaNome;
                    }
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.pvpedido_salvar, menu);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(!PVPedidoController.ModoVisualizacao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_salvar)
                Salvar();

            return base.OnOptionsItemSelected(item);
        }

        private async void Salvar()
        {
            if (string.IsNullOrEmpty(ovTXT_Avalista.Text))
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.selecione_entidade, GetString(Resource.String.pvpedido_avalista)));
                return;
            }

            try
            {
                await new PVPedidoAvalistaBO().SalvarAsync(pvPedidoAvalista);
                Finish();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
