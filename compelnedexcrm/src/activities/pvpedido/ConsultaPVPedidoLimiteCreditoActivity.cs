using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Credit limit of the order's partner, as PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito
    /// names it: the season limit when a season is set, otherwise the partner's overall limit
    /// (for its business area). Shows total, used and available amounts and lists the orders that
    /// used the limit (PVPedidoLimiteCreditoAdapter).
    /// </summary>
    [Activity(Label = "ConsultaPVPedidoLimiteCreditoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoLimiteCreditoActivity : CRMActivity
    {
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.Empty);
        private ListView ovLV_Limites => FindViewById<ListView>(Resource.Id.LV_Limites);
        private EditText ovTXT_Limite => FindViewById<EditText>(Resource.Id.TXT_Limite);
        private EditText ovTXT_TotalUtilizado => FindViewById<EditText>(Resource.Id.TXT_TotalUtilizado);
        private EditText ovTXT_TotalDisponivel => FindViewById<EditText>(Resource.Id.TXT_TotalDisponivel);

        public ConsultaPVPedidoLimiteCreditoActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.ConsultaLimiteCredito);

            await PreencheTela();
        }

        private async Task PreencheTela()
        {
            try
            {
                var verifica = PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito;
                var bo = new ContainerPVPedidoLimiteDeCreditoBO();
                var dao = new ContainerPVPedidoLimiteDeCreditoDAO();

                ContainerPVPedidoLimiteDeCredito limite;
                List<ContainerPVPedidoLimiteDeCreditoHistorico> historico;
                if (verifica.IDSafra.HasValue)
                {
                    limite = await bo.GetContainerPVPedidoLimiteDeCreditoSafraAsync(verifica.IDParceiro, verifica.IDSafra.Value, verifica.IDFilial ?? Contexto.Instance.IDFilial);
                    historico = limite == null ? new List<ContainerPVPedidoLimiteDeCreditoHistorico>() : await dao.GetPVPedidoLimiteCreditoSafraHistoricoAsync(limite.IDLIMITECREDITO);
                }
                else
                {
                    limite = await bo.GetContainerPVPedidoLimiteDeCreditoParceiroAsync(verifica.IDParceiro, verifica.IDAreaDeNegocio);
                    historico = limite == null ? new List<ContainerPVPedidoLimiteDeCreditoHistorico>() : await dao.GetPVPedidoLimiteCreditoHistoricoAsync(limite.IDLIMITECREDITO);
                }

                RunOnUiThread(() =>
                {
                    ovTXT_Limite.Text = limite?.VALORLIMITEDECREDITOTOTAL.ToNumero();
                    ovTXT_TotalUtilizado.Text = limite?.VALORLIMITEDECREDITOSALDOUTILIZADO.ToNumero();
                    ovTXT_TotalDisponivel.Text = limite?.VALORLIMITEDECREDITOSALDODISPONIVEL.ToNumero();
                    ovTXT_Limite.Enabled = ovTXT_TotalUtilizado.Enabled = ovTXT_TotalDisponivel.Enabled = false;

                    ovLV_Limites.Adapter = new PVPedidoLimiteCreditoAdapter(this, historico);
                    ovEmpty.Visibility = historico.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
