/*
 * Lists the orders of the partner in the current attendance, and lets the user filter, open,
 * repeat or create them. PreencheListPedido is the one refresh point: it reads the date and code
 * fields, queries PedidoRepository, and either sets a new adapter or shows the empty layout. It
 * runs on create, after each filter change, after the date dialog and after returning from
 * PedidoActivity. Typing in the code field goes through a one-second timer whose callback switches
 * back to the UI thread before refreshing. Opening, repeating and creating orders are all gated by
 * RegraPedido.PermiteAdicionarEditarPedido, and its refusals are shown through MostrarMensagens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using CRM.DAO;
using PedidoAtendido = com.pelnedex.crm.domain.pedido.PedidoAtendido;

namespace com.pelnedex.crm.activities.pedido
{
    [Activity(Label = "ConsultaPedidoActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden
        | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPedidoActivity : CRMActivity
    {
        /// <summary>
        /// Holds the last result of PreencheListPedido; it is replaced on each refresh and handed
        /// to the adapter.
        /// </summary>
        private List<domain.pedido.Pedido> listPedido;

        /// <summary>
        /// Each view property calls FindViewById on every access, so these properties only work
        /// after SetContentView in OnCreate.
        /// </summary>
        private ListView ovLV_Pedido => FindViewById<ListView>(Resource.Id.ovLV_Pedido) ;
        private EditText ovTXT_Data => FindViewById<EditText>(Resource.Id.ovTXT_Data);
        private EditText ovTXT_Codigo => FindViewById<EditText>(Resource.Id.ovTXT_Codigo);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.emptyRootLayout);

        private PedidoRepository pedidoDAO = PedidoRepository.Instance;
        /// <summary>
        /// Delays the code-filter query; its own Elapsed handler stops it, so each Start leads to
        /// one refresh.
        /// </summary>
        private System.Timers.Timer timerConsulta = new System.Timers.Timer();
        /// <summary>
        /// Evaluated once, when the activity is constructed, from the attendance held in
        /// RegraAtendimento at that moment; it decides whether the create-order menu item is shown.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        public ConsultaPedidoActivity() : base(Resource.String.ConsultaPedido, string.Empty, true, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When the base class reports that the activity is closing, the layout and all
            // handlers are skipped.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.consultaPedido);
            PreencheListPedido();

            ovLV_Pedido.ItemClick += OvLV_Pedido_ItemClick;
            ovLV_Pedido.ItemLongClick += OvLV_Pedido_ItemLongClick;
            ovTXT_Data.Click += OvTXT_Data_Click;
            ovTXT_Codigo.TextChanged += OvTXT_Codigo_TextChanged;

            // 1000 milliseconds, so the list refreshes one second after a Start.
            timerConsulta.Interval = 1000;
            timerConsulta.Elapsed += TimerConsulta_Elapsed;

        }

        private void TimerConsulta_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps the timer from firing again every second while the refresh
            // runs.
            timerConsulta.Stop();
            // System.Timers raises Elapsed on a thread-pool thread, and views may only be touched
            // on the UI thread.
            RunOnUiThread(
            () =>
            {
                PreencheListPedido();
            });
        }

        private void OvTXT_Codigo_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Clearing the code field refreshes at once instead of waiting for the timer.
            if(ovTXT_Codigo.Text.Trim().Length == 0) PreencheListPedido();

            if(ovTXT_Codigo.Text.Trim().Length >= 1) {
                timerConsulta.EndInit();
                timerConsulta.Start();
            }
            else {
                timerConsulta.Stop();
            }
        }

        private void OvTXT_Data_Click(object sender, EventArgs e)
        {
            // Opens the dialog at the date already in the field, or at the context's current date
            // and time when ParseDateTime yields null.
            var data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            // DatePickerDialog takes a zero-based month, hence Month - 1 below (March, 3, is
            // passed as 2). Choosing a date writes it in short-date form and re-queries.
            DatePickerDialog DTDialog = new DatePickerDialog(this, delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
            {
                ((Android.Widget.TextView)sender).Text = arg.Date.ToShortDateString();
                PreencheListPedido();
            }, data.Year, data.Month - 1, data.Day);
            // The second button clears the date field and re-queries, so the list is no longer
            // filtered by the old date.
            DTDialog.SetButton2(GetString(Resource.String.limpar), delegate (object s1, DialogClickEventArgs s2)
            {
                (sender as EditText).Text = "";
                PreencheListPedido();
            });
            DTDialog.Show();
        }

        private void OvLV_Pedido_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The rule is checked on every tap; when it refuses, MostrarMensagens shows the reason
            // and nothing opens.
            if (RegraPedido.PermiteAdicionarEditarPedido())
            {
                var pedido = e.Parent.GetItemAtPosition(e.Position).Cast<domain.pedido.Pedido>();
                AbrirPedido(pedido.idPedido);
            }
            else
                MostrarMensagens();
        }

        private void OvLV_Pedido_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // Without the insert/edit permission a long press does nothing and shows no message,
            // unlike the rule check below.
            if (!DroidUtils.VerificaMenuPermissaoView(DCPermissao.PCPedido_InserirEditar))
                return;

            if (!RegraPedido.PermiteAdicionarEditarPedido())
            {
                MostrarMensagens();
                return;
            }

            var pedido = e.Parent.GetItemAtPosition(e.Position).Cast<domain.pedido.Pedido>();
            RepetirPedido(pedido.idPedido);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.CriarPedidoMenu, menu);
            var botaoCriarPedido = menu.FindItem(Resource.Id.reinPedido);
            // The create item is visible only when retroactive attendance editing was allowed at
            // construction time.
            botaoCriarPedido.SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;
            // Both menu items open an empty PedidoActivity with request code 0; on return,
            // OnActivityResult refreshes the list.
            switch (item.ItemId)
            {
                case Resource.Id.reinPedido:
                    if (RegraPedido.PermiteAdicionarEditarPedido())
                    {
                        intent = new Intent(this, typeof(PedidoActivity));
                        StartActivityForResult(intent, 0);
                    }
                    else
                    {
                        MostrarMensagens();
                    }

                    break;
                case Resource.Id.reinPedidoPlanoInsumos:
                    if (RegraPedido.PermiteAdicionarEditarPedido())
                    {
                        intent = new Intent(this, typeof(PedidoActivity));
                        StartActivityForResult(intent, 0);
                    }
                    else
                    {
                        MostrarMensagens();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void AbrirPedido(long idPedido, bool repetindoPedido = false)
        {
            var intent = new Intent(this, typeof(PedidoActivity));
            // The id goes as a string extra, not a long.
            intent.PutExtra("idPedido", idPedido.ToString());
            intent.PutExtra("repetindoPedido", repetindoPedido);
            DroidUtils.AbreActivity(intent);
        }

        private void RepetirPedido(long idPedido)
        {
            // The dialog takes two handlers, and both call RegraPedido.Repetir on a background
            // task; the first passes true as the second argument, the second uses the default.
            abreConfirmacao(
                  Resource.String.MsgDesejaRepetirPedidoSimples,
                  Resource.String.Confirmacao,
                  async (s, a) =>
                  {
                      var response = await DroidUtils.ExecuteTask(() =>
                      RegraPedido.Repetir(idPedido, true));

                      // Item1 reports success and Item2 is the new order's id, which opens flagged
                      // as a repetition; messages are shown in either case.
                      if (response.Item1)
                          AbrirPedido(response.Item2, true);
                      MostrarMensagens();
                  },
                  async (s, a) =>
                  {
                      var response = await DroidUtils.ExecuteTask(() =>
                      RegraPedido.Repetir(idPedido));

                      if (response.Item1)
                          AbrirPedido(response.Item2, true);
                      MostrarMensagens();
                  }, permitirFechar: true
             );
        }

        private void PreencheListPedido()
        {
            // Filters by the attendance partner and start date, the parsed date (possibly null)
            // and the trimmed code; the field values are read again on every call.
            listPedido = pedidoDAO.GetListPedidos(
                RegraAtendimento.atendimento.idParceiro,
                RegraAtendimento.atendimento.dataInicio,
                ovTXT_Data.Text.ParseDateTime(),
                ovTXT_Codigo.Text.Trim());

            // A null or empty result only makes the empty layout visible.
            if (listPedido != null && listPedido.Count() > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Pedido.Adapter = new PedidoAdapter(this, listPedido);
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Runs for any request or result code, cancel included; the list is refreshed before
            // RegraPedido.LimparMemoria is called.
            PreencheListPedido();
            RegraPedido.LimparMemoria();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The flag on AtendimentoActivity is set on every back press, and the multi-sale
            // product cache is cleared if it exists.
            AtendimentoActivity._gerouPedido = true;
            ProdutoRepository.cacheProdutosQueEuPossoVenderMulti?.Clear();
        }

    }
}
