using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// A used machine given by the partner towards an instalment of the order (extras
    /// "IDPVPedidoParcela", "ValorLiquidoSemMaquina" and, when editing, "idPVPedidoMaquinarioUsado",
    /// as ConsultaPVPedidoDadoMaquinarioUsadoActivity sends them). The machine is picked among the
    /// partner's used machines available for sale and its value may not pass the instalment's net
    /// value without machines; saving stores it and closes the screen.
    /// </summary>
    [Activity(Label = "PVPedidoDadoMaquinarioUsadoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PVPedidoDadoMaquinarioUsadoActivity : CRMActivity
    {
        private CustomFormEditText ovTXT_Maquina => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PVPedidoMaquinaUsada);
        private EditText ovTXT_Valor => FindViewById<EditText>(Resource.Id.ovTXT_PVPedidoValorMaquinaUsada);

        private long IDPVPedidoParcela;
        private decimal ValorLiquidoSemMaquina;
        private PVPedidoMaquinarioUsado pvPedidoMaquinarioUsado;
        private List<Maquina> maquinas;

        public PVPedidoDadoMaquinarioUsadoActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pvpedido_maquinariousado);

            IDPVPedidoParcela = Intent.GetLongExtra(nameof(IDPVPedidoParcela), -1);
            var valorLiquidoSemMaquina = Intent.GetStringExtra(nameof(ValorLiquidoSemMaquina));
            ValorLiquidoSemMaquina = Convert.ToDecimal(string.IsNullOrEmpty(valorLiquidoSemMaquina) ? "0" : valorLiquidoSemMaquina);

            ovTXT_Maquina.Click += OvTXT_Maquina_Click;
            maquinas = new MaquinaDAO().GetListDisponiveisParaVendaByParceiroPVPedido(PVPedidoController.pvPedido.IDParceiro, PVTipoMaquinaUsadoEnum.SomenteUsada, true);

            long idPVPedidoMaquinarioUsado = Intent.GetLongExtra("idPVPedidoMaquinarioUsado", -1);
            if (idPVPedidoMaquinarioUsado == -1)
            {
                pvPedidoMaquinarioUsado = new PVPedidoMaquinarioUsado
                {
                    IDPVPedidoMaquinarioUsado = -1,
                    IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                    IDPVPedidoParcela = IDPVPedidoParcela
                };
            }
            else
            {
                pvPedidoMaquinarioUsado = (await new PVPedidoMaquinarioUsadoBO().GetListByParcelaAsync(IDPVPedidoParcela, true))
                    .Find(m => m.IDPVPedidoMaquinarioUsado == idPVPedidoMaquinarioUsado);
                ovTXT_Maquina.Text = pvPedidoMaquinarioUsado?.MaquinaEntidade?.DescricaoProduto;
                ovTXT_Valor.Text = pvPedidoMaquinarioUsado?.Valor.ToNumero();
            }

            ovTXT_Maquina.Enabled = ovTXT_Valor.Enabled = !PVPedidoController.ModoVisualizacao;
        }

        private void OvTXT_Maquina_Click(object sender, EventArgs e)
        {
            abreSeletorPopup(Resource.String.pvpedido_maquina_usada, maquinas, (View)sender, (s1, e1) =>
            {
                var maquina = maquinas[e1.Position];
                pvPedidoMaquinarioUsado.MaquinaEntidade = maquina;
                pvPedidoMaquinarioUsado.IDMaquina = maquina.IDMaquina;
                ovTXT_Maquina.Text = maquina.DescricaoProduto;
            });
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
            decimal? valor = ovTXT_Valor.Text.ToDecimal();
            if (pvPedidoMaquinarioUsado.IDMaquina == null)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.selecione_entidade, GetString(Resource.String.pvpedido_maquina_usada)));
                return;
            }
            if (valor == null || valor <= 0 || valor > ValorLiquidoSemMaquina)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.pvpedido_valor_maquina_usada) + ": " + ValorLiquidoSemMaquina.ToNumero());
                return;
            }

            try
            {
                pvPedidoMaquinarioUsado.Valor = valor;
                await new PVPedidoMaquinarioUsadoBO().SalvarAsync(pvPedidoMaquinarioUsado);
                Finish();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
