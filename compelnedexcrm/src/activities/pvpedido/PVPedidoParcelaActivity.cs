using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// One installment of the current PVPedidoController order (extra "idPVPedidoParcela"): shows
    /// its number and lets the due date, value and note be changed and saved with
    /// PVPedidoParcelaBO. In view-only mode nothing is written.
    /// </summary>
    [Activity(Label = "PVPedidoParcelaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PVPedidoParcelaActivity : CRMActivity
    {
        private PVPedidoParcela pvPedidoParcela;
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.LAY_FORM); } }
        private EditText ovTXT_Numero { get { return FindViewById<EditText>(Resource.Id.TXT_NumeroParcela); } }
        private EditText ovTXT_Vencimento { get { return FindViewById<EditText>(Resource.Id.TXT_Vencimento); } }
        private EditText ovTXT_Valor { get { return FindViewById<EditText>(Resource.Id.TXT_ValorParcela); } }
        private EditText ovTXT_Observacao { get { return FindViewById<EditText>(Resource.Id.TXT_Observacao); } }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PVPedidoParcela);

            await PreencheTela(Intent.GetLongExtra("idPVPedidoParcela", -1));

            ovTXT_Vencimento.Click += OvTXT_Vencimento_Click;

            FormElements = el.ItensMenu(ovTL_Parent, false);
            fv.PrepareValidation(FormElements, PVPedidoController.ModoVisualizacao, pvMoeda: PVPedidoController.pvPedido.PVMoedaEntidade);
        }

        private void OvTXT_Vencimento_Click(object sender, EventArgs e)
        {
            var data = ovTXT_Vencimento.Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            var dataPicker = new DatePickerDialog(this, (picker, arg) => ovTXT_Vencimento.Text = arg.Date.ToShortDateString(), data.Year, data.Month - 1, data.Day);
            dataPicker.Show();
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
            if (item.ItemId == Resource.Id.menu_salvar)
            {
                item.SetEnabled(false);
                Salvar((salvou) =>
                {
                    if (salvou)
                        Finish();
                    item.SetEnabled(true);
                });
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Salvar(Action<bool> callBack)
        {
            if (PVPedidoController.ModoVisualizacao || pvPedidoParcela == null)
            {
                callBack.Invoke(PVPedidoController.ModoVisualizacao);
                return;
            }
            try
            {
                if (!fv.Validate(FormElements))
                {
                    callBack.Invoke(false);
                    return;
                }
                pvPedidoParcela.Vencimento = ovTXT_Vencimento.Text.ParseDateTime().GetValueOrDefault();
                pvPedidoParcela.Valor = ovTXT_Valor.Text.ToDecimalOrDefault();
                pvPedidoParcela.Observacao = ovTXT_Observacao.Text;

                await Task.Run(() =>
                {
                    pvPedidoParcela.PVPedidoEntidade = PVPedidoController.pvPedido;
                    new PVPedidoParcelaBO().Salvar(pvPedidoParcela);
                });
                callBack.Invoke(true);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
                callBack.Invoke(false);
            }
        }

        private async Task PreencheTela(long idPVPedidoParcela)
        {
            try
            {
                var parcelas = await new PVPedidoParcelaBO().GetListByPedidoAsync(PVPedidoController.pvPedido.IDPVPedido);
                pvPedidoParcela = parcelas.FirstOrDefault(p => p.IDPVPedidoParcela == idPVPedidoParcela);
                if (pvPedidoParcela == null)
                    return;

                ovTXT_Numero.Text = pvPedidoParcela.Numero.ToString();
                ovTXT_Numero.Enabled = false;
                ovTXT_Vencimento.Text = pvPedidoParcela.Vencimento.ToShortDateString();
                ovTXT_Valor.Text = pvPedidoParcela.Valor.ToNumero();
                ovTXT_Observacao.Text = pvPedidoParcela.Observacao;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
