/*
 * Lists the sales orders of the current attendance partner and filters them by a date chosen in a
 * picker and by typed code text. Every reload goes through PreencheListNegociacao. It asks
 * SelecionaRegistrosAsync for a page of 50 starting at the offset kept in parametros[0]. When the
 * result has more than 40 rows it wraps it in an endless adapter, then binds it on the UI thread.
 * Code typing triggers a reload through a one-second timer, and picking or clearing a date reloads
 * directly. Adding and opening orders both lead to PedidoVendaNegociacaoActivity. Both are refused
 * for a blocked partner, and adding is hidden for a partner outside the portfolio.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.pedidovenda;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.pedidovenda
{
    [Activity(Label = "ConsultaPedidoVendaActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaPedidoVendaNegociacaoActivity : CRMActivity
    {
        /// <summary>
        /// Started by code typing. Its Elapsed handler stops it before reloading, so each start
        /// yields one query about a second later.
        /// </summary>
        private System.Timers.Timer timerConsulta = new System.Timers.Timer();
        /// <summary>
        /// Last paging arguments. Element 0 is the row offset. The endless adapter is given this
        /// same array.
        /// </summary>
        private object[] parametros;
        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        /// <summary>
        /// Set to false in OnCreate when the partner is outside the portfolio. OnCreateOptionsMenu
        /// reads it to show or hide the add item.
        /// </summary>
        private bool adicionarVisivel = true;

        private LinearLayout ovLL_Parent
        {
            get { return FindViewById<LinearLayout>(2131303923); }
        }

        private ListView ovLV_PedidoVenda
        {
            get { return FindViewById<ListView>(2131301363); }
        }

        private EditText ovTXT_Data
        {
            get { return FindViewById<EditText>(2131301372); }
        }

        private EditText ovTXT_Codigo
        {
            get { return FindViewById<EditText>(2131301369); }
        }

        private LinearLayout empty
        {
            get { return FindViewById<LinearLayout>(2131303961); }
        }

        public ConsultaPedidoVendaNegociacaoActivity() : base(2131558501, string.Empty, false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaPedidoVendaNegociacaoActivity);
            SetProgressBarIndeterminateVisibility(true);
            // The handlers below are attached only after the first load completes, so edits or
            // clicks before then trigger no reload.
            await PreencheListNegociacao();

            SetProgressBarIndeterminateVisibility(false);

            ovTXT_Data.Click += OvTXT_Data_Click;
            ovLV_PedidoVenda.ItemClick += OvLV_PedidoVenda_ItemClick;
            ovTXT_Codigo.TextChanged += OvTXT_Codigo_TextChanged;
            // Interval is in milliseconds.
            timerConsulta.Interval = 1000;
            timerConsulta.Elapsed += TimerConsulta_Elapsed;

            // For a partner outside the portfolio, a message is shown and the add menu item is
            // hidden through adicionarVisivel.
            if (!parceiroDAO.EstaNaCarteira(RegraAtendimento.atendimento.idParceiro))
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.parceiroSemAcessoMensagem), GravityFlags.Center);
                this.adicionarVisivel = false;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.PedidoVenda_pedidoVenda, menu);
            menu.FindItem(Resource.Id.pedidoVenda_produto_menu_adicionar).SetVisible(this.adicionarVisivel);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent it = null;
            if (item.ItemId == Resource.Id.pedidoVenda_produto_menu_adicionar)
            {
                // A blocked partner shows a message and the add action stops here. Otherwise the
                // order screen is opened for a result, so OnActivityResult reloads the list on
                // return.
                if (IsParceiroBloqueado())
                    return false;

                it = new Intent(this, typeof(PedidoVendaNegociacaoActivity));
                this.StartActivityForResult(it, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OvTXT_Data_Click(object sender, EventArgs e)
        {
            // The picker starts at the date in the field, or at the current date when the text
            // does not parse. DatePickerDialog months are zero-based, so for example 15 March is
            // passed as month 2.
            DateTime data = (((sender as EditText).Text)).ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

            Android.App.DatePickerDialog dialog = new Android.App.DatePickerDialog(this, async (picker, arg) =>
            {
                (sender as EditText).Text = arg.Date.ToShortDateString();
                // Runs after the chosen date is written to the field, so the query reads the new
                // filter.
                await PreencheListNegociacao();
            }, data.Year, data.Month - 1, data.Day);

            // The second dialog button empties the date field and reloads, which removes the date
            // filter.
            dialog.SetButton2(GetString(Resource.String.label_removerdata), async (s1, s2) =>
            {
                (sender as EditText).Text = "";
                await PreencheListNegociacao();
            });

            dialog.Show();
        }

        private void OvLV_PedidoVenda_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (IsParceiroBloqueado())
                return;

            // Only the id of the tapped order is passed on, as a string extra.
            var itempedido = ObjectTypeHelper.Cast<PedidoVenda>(e.Parent.GetItemAtPosition(e.Position));

            var intent = new Intent(this, typeof(PedidoVendaNegociacaoActivity));
            intent.PutExtra("idPedidoVenda", itempedido.idPedidoVenda.ToString());
            DroidUtils.AbreActivity(intent);
        }

        /// <summary>
        /// Elapsed runs off the UI thread. The adapter swap inside PreencheListNegociacao is posted
        /// with RunOnUiThread for that reason.
        /// </summary>
        private async void TimerConsulta_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.timerConsulta.Stop();
            await PreencheListNegociacao().ConfigureAwait(true);
        }

        private async void OvTXT_Codigo_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Clearing the code reloads at once and stops a pending timer. Any non-blank text
            // starts the timer instead of querying per keystroke.
            if (ovTXT_Codigo.Text.Trim().Length == 0)
                await PreencheListNegociacao().ConfigureAwait(true); ;

            if (ovTXT_Codigo.Text.Trim().Length >= 1)
            {
                this.timerConsulta.EndInit();
                this.timerConsulta.Start();
            }
            else this.timerConsulta.Stop();
        }

        private bool IsParceiroBloqueado()
        {
            if(RegraAtendimento.atendimento.parceiro_bloqueado)
            {
                // The message names the partner with the nomenclature returned for "Parceiro".
                DCUtils.MostraMensagem(string.Empty, string.Format("O {0} selecionado está bloqueado.", MobileContext.Instance.getNomenclaturaProdutor("Parceiro")), DCMessagePosition.CENTER);

                return true;
            }

            return false;
        }

        private async Task PreencheListNegociacao()
        {
            IListAdapter adapter;
            List<PedidoVenda> list = null;
            list = await SelecionaRegistrosAsync();
            // A null result leaves the current adapter and empty view untouched.
            if (list != null)
            {
                adapter = new PedidoVendaAdapter(this, list);
                // With 30 rows the plain adapter is used. With a full page of 50 the endless
                // adapter is used, and it fetches further pages of 50 through
                // SelecionaRegistrosAsync.
                if (list.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<PedidoVenda>(adapter, 50, SelecionaRegistrosAsync, parametros);
                }
                RunOnUiThread(() =>
                {
                    ovLV_PedidoVenda.Adapter = adapter;
                    if (ovLV_PedidoVenda.Adapter.Count > 0)
                    {
                        empty.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        empty.Visibility = ViewStates.Visible;
                    }
                });
            }
        }

        /// <summary>
        /// With no arguments the offset resets to 0, which every full reload uses. The endless
        /// adapter passes its own offset. The query takes the partner, a null second argument, the
        /// date parsed from the field, the code text, the offset and a page size of 50.
        /// </summary>
        private async Task<List<PedidoVenda>> SelecionaRegistrosAsync(params object[] param)
        {
            if (param == null || param.Length == 0)
            {
                this.parametros = new object[] { 0 };
            }
            else
            {
                this.parametros = param;
            }

            return await PedidoVendaRepository.Instance.GetPedidosVendaAsync(
                RegraAtendimento.atendimento.idParceiro,
                null,
                ovTXT_Data.Text.ParseDateTime(),
                ovTXT_Codigo.Text,
                Convert.ToInt32(this.parametros[0]),
                50);
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reloads after any result, cancelled ones included.
            await PreencheListNegociacao().ConfigureAwait(true);
        }
    }
}
