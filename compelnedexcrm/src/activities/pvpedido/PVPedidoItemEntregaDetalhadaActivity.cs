using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM;
using CRM.DAO;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// One planned delivery of the order item open in PVPedidoItemActivity: the delivery set in
    /// the static PVPedidoItemEntregaDetalhada by the list screen, or a new one when it is null.
    /// The date, quantity and note are kept in the item's delivery list; the item's save writes
    /// them. The deliveries together may not exceed the item's quantity.
    /// </summary>
    [Activity(Label = "PVPedidoItemEntregaDetalhadaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PVPedidoItemEntregaDetalhadaActivity : CRMActivity
    {
        public static PVPedidoItemEntregaDetalhada PVPedidoItemEntregaDetalhada { get; set; }

        private EditText ovTXT_DataPrevisaoEntrega => FindViewById<EditText>(Resource.Id.TXT_DataPrevisaoEntrega);
        private EditText ovTXT_Quantidade => FindViewById<EditText>(Resource.Id.TXT_QuantidadeEntrega);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.TXT_ObservacaoEntrega);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.pvpedido_itementregadetalhada);

            if (PVPedidoItemEntregaDetalhada != null)
            {
                ovTXT_DataPrevisaoEntrega.Text = PVPedidoItemEntregaDetalhada.DataPrevisaoEntrega?.ToShortDateString();
                ovTXT_Quantidade.Text = PVPedidoItemEntregaDetalhada.Quantidade.ToNumero();
                ovTXT_Observacao.Text = PVPedidoItemEntregaDetalhada.Observacao;
            }

            ovTXT_DataPrevisaoEntrega.Click += OvTXT_DataPrevisaoEntrega_Click;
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
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(!PVPedidoController.ModoVisualizacao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar && Salvar())
            {
                SetResult(Result.Ok);
                Finish();
            }
            return base.OnOptionsItemSelected(item);
        }

        private bool Salvar()
        {
            var pvPedidoItem = PVPedidoItemActivity.pvPedidoItem;
            var data = ovTXT_DataPrevisaoEntrega.Text.ParseDateTime();
            var quantidade = ovTXT_Quantidade.Text.ToDecimalOrDefault();

            if (data == null || quantidade <= 0)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.pvpedido_entrega_dados_obrigatorios), GravityFlags.Center);
                return false;
            }

            if (pvPedidoItem.ListaPrevisaoEntregaDetalhada == null)
                pvPedidoItem.ListaPrevisaoEntregaDetalhada = new List<PVPedidoItemEntregaDetalhada>();

            var outras = pvPedidoItem.ListaPrevisaoEntregaDetalhada.Where(x => !ReferenceEquals(x, PVPedidoItemEntregaDetalhada)).Sum(x => x.Quantidade);
            if (outras + quantidade > pvPedidoItem.Quantidade)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.pvpedido_entrega_quantidade_excedida), GravityFlags.Center);
                return false;
            }

            var entrega = PVPedidoItemEntregaDetalhada ?? new PVPedidoItemEntregaDetalhada { IDPVPedidoItem = pvPedidoItem.IDPVPedidoItem };
            entrega.DataPrevisaoEntrega = data;
            entrega.Quantidade = quantidade;
            entrega.Observacao = ovTXT_Observacao.Text;

            if (PVPedidoItemEntregaDetalhada == null)
                pvPedidoItem.ListaPrevisaoEntregaDetalhada.Add(entrega);

            PVPedidoItemEntregaDetalhada = entrega;
            return true;
        }
    }
}
