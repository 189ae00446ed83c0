/*
 * Filters machines for sale by an optional partner, product groups and products, then lists the
 * matches. The partner comes from a popup whose list is loaded once and cached. Groups and
 * products are picked in separate activities that return ids and descriptions to OnActivityResult
 * under request codes 20 and 21. The Consultar button and the back button switch the screen
 * between the filter panel and the results panel, and a query runs only when moving from filters
 * to results.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.utils;
using Android.Graphics;
using Android.Content;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.adapters;
using System;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.classeproduto;
using System.Collections.Generic;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.contracts.classeproduto;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.maquina;
using com.pelnedex.crm.adapters.maquinaavenda;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.arquitetura.repository.classeproduto;

namespace com.pelnedex.crm.activities.maquinasavenda
{
    [Activity(Label = "ConsultaMaquinasAVendaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden |
                                Android.Content.PM.ConfigChanges.ScreenSize |
                                Android.Content.PM.ConfigChanges.Orientation)]
    public class ConsultaMaquinasAVendaActivity : CRMActivity, Android.Views.View.IOnTouchListener
    {
        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;

        private IClasseProdutoRepository classeProdutoDAO = ClasseProdutoRepository.Instance;

        /// <summary>
        /// Null means no partner filter, and the query then receives a null partner id.
        /// </summary>
        private Parceiro parceiro = null;
        /// <summary>
        /// Set from request 20 results and sent to both the group and product pickers.
        /// </summary>
        private string idsGrupoDeProduto { get; set; }
        /// <summary>
        /// Cleared whenever a new group is chosen, so product ids from an earlier group are not
        /// sent with the new one.
        /// </summary>
        private string idsProduto { get; set; }
        /// <summary>
        /// Acts as a cache: it is loaded only while empty, so an empty load is retried on the next
        /// click.
        /// </summary>
        private List<Parceiro> listSeletorParceiro = new List<Parceiro>();
        private MaquinaRepository maquinaDAO = MaquinaRepository.Instance;
        private List<Maquina> listMaquinasAVenda;

        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they are usable only
        /// after SetContentView in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.TL_Parent);
        private LinearLayout ovLBL_Filtro => FindViewById<LinearLayout>(Resource.Id.LBL_Filtro);
        private Button ovBTN_Consultar => FindViewById<Button>(Resource.Id.BTN_Consultar);
        private TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.LBL_Parceiro);
        private TextView ovTXT_Parceiro => FindViewById<TextView>(Resource.Id.TXT_Parceiro);
        private TextView ovTXT_Produto => FindViewById<TextView>(Resource.Id.TXT_Produto);
        private TextView ovTXT_Grupo => FindViewById<TextView>(Resource.Id.TXT_Grupo);
        private LinearLayout ovLinearLayoutResultados => FindViewById<LinearLayout>(Resource.Id.LinearLayout_Resultados);
        private LinearLayout ovLBL_Resultado => FindViewById<LinearLayout>(Resource.Id.LBL_Resultado);
        private ListView ovLV_MaquinasAVenda => FindViewById<ListView>(Resource.Id.LV_MaquinasAVenda);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        public ConsultaMaquinasAVendaActivity() : base(2131558938, "", true, false)
        { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, the layout and click handlers are never set up.
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.consulta_estoqueterceiro);

            ovLBL_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro));
            ovTXT_Parceiro.Click += ovTXT_Parceiro_Click;
            ovTXT_Grupo.Click += ovTXT_Grupo_Click;
            ovTXT_Produto.Click += ovTXT_Produto_Click;
            ovBTN_Consultar.Click += ovBTN_Consultar_Click;

            // FormElements is built from the parent table here, and ovBTN_Consultar_Click
            // validates it before any panel switch.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true, null);
        }

        private async void ovTXT_Parceiro_Click(object sender, EventArgs e)
        {
            if (listSeletorParceiro.Count == 0)
            {
                // The sender is cast to EditText, so the partner field must be an EditText in the
                // layout or this cast throws.
                listSeletorParceiro = await DroidUtils.EditTextTask<Parceiro>(() => { return parceiroDAO.findParceirosDoUsuarioAsync(null, "", true, false, null); }, (EditText)sender);
            }
            // The first handler casts the clicked item to Parceiro and shows its nome. The last
            // handler resets parceiro to null without changing the field text.
            abreSeletorPopup(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro)), listSeletorParceiro, (View)sender, (s1, e1) =>
            {
                var sloth = e1.Parent.GetItemAtPosition(e1.Position);
                this.parceiro = ObjectTypeHelper.Cast<Parceiro>(sloth);
                ovTXT_Parceiro.Text = this.parceiro.nome;
            }, () => System.DBNull.Value, null, (s1, e1) =>
            {
                this.parceiro = null;
            });
        }

        private void ovTXT_Grupo_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(GruposDeProdutoMaquinasActivity));
            // Passes the current group ids to the picker, which returns its choice under request
            // code 20.
            intent.PutExtra("idsGrupo", idsGrupoDeProduto);
            DroidUtils.AbreActivity(intent, 20);
        }

        private void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(ProdutosMaquinasActivity));
            intent.PutExtra("idsProduto", idsProduto);
            // The product picker also gets the current group ids, and its result arrives under
            // request code 21.
            intent.PutExtra("idsGrupo", idsGrupoDeProduto);
            DroidUtils.AbreActivity(intent, 21);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        { 
            base.OnActivityResult(requestCode, resultCode, data);

            // Only a null intent is ignored. resultCode is not checked, so any returned intent
            // updates the filters.
            if (data != null)
            {
                switch (requestCode)
                {
                    case 20: 
                        idsGrupoDeProduto = data.GetStringExtra("idsGrupo");
                        ovTXT_Grupo.Text = data.GetStringExtra("descricaoGrupo");

                        // Choosing a group clears the product ids and text, so the product filter
                        // must be picked again afterwards.
                        idsProduto = string.Empty;
                        ovTXT_Produto.Text = string.Empty;

                        break;
                    case 21: 
                        idsProduto = data.GetStringExtra("idsProduto");
                        ovTXT_Produto.Text = data.GetStringExtra("descricaoProduto");
  
                        break;
                }
            }
        }

        /// <summary>
        /// On Down, the parent is asked not to intercept the gesture, and on Up interception is
        /// allowed again. The event is then forwarded to the view itself, and true is always
        /// returned, so the touch is always consumed here.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;

                case MotionEventActions.Up:
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
            }
            v.OnTouchEvent(e);
            return true;
        }

        public override void OnBackPressed()
        {
            // Back exits only from the filter panel. From the results panel it returns to the
            // filters and restores the button label.
            if (ovLBL_Filtro.Visibility == ViewStates.Visible)
            {
                base.OnBackPressed();

            }
            else
            {
                ovLinearLayoutResultados.Visibility = ViewStates.Gone;
                ovLBL_Filtro.Visibility = ViewStates.Visible;
                ovBTN_Consultar.Text = GetString(Resource.String.Consultar);
            }
        }

        private void ovBTN_Consultar_Click(object sender, EventArgs e)
        {
            // A failed validation blocks both directions, including going back with Nova Consulta.
            if (!fv.Validate(FormElements))
                return;

            if (ovLBL_Filtro.Visibility == ViewStates.Visible)
            {
                // Exceptions are caught inside this call, so the panel still switches to results
                // after a failed query.
                PreencheListMaquinasAVenda();

                ovLBL_Filtro.Visibility = ViewStates.Gone;
                ovLinearLayoutResultados.Visibility = ViewStates.Visible;
                ovBTN_Consultar.Text = GetString(Resource.String.Nova_Consulta);

                // Screen height minus two action bar heights, the button and 20 units converted to
                // pixels. For example, 1920 - ((112 * 2) + 144 + 60) = 1492 pixels for the list.
                int PgHieght = Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels - ((ActionBar.Height * 2) + ovBTN_Consultar.Height + DroidUtils.ToPixels(20));
                ovLV_MaquinasAVenda.LayoutParameters.Height = PgHieght;
            }
            else
            {
                ovLBL_Filtro.Visibility = ViewStates.Visible;
                ovLinearLayoutResultados.Visibility = ViewStates.Gone;
                ovBTN_Consultar.Text = GetString(Resource.String.Consultar);
            }
        }

        /// <summary>
        /// Runs the repository query on the calling UI thread and binds the results to a new
        /// adapter. The button stays disabled and the progress indicator shown only for the length
        /// of this call.
        /// </summary>
        void PreencheListMaquinasAVenda()
        {
            try
            {
                ovBTN_Consultar.Enabled = false;
                ovLBL_Resultado.Visibility = ViewStates.Invisible;
                SetProgressBarIndeterminateVisibility(true);

                // A null partner id is passed when no partner is selected. The group and product
                // ids are passed as they stand, which may be null or empty.
                listMaquinasAVenda = maquinaDAO.GetMaquinasVenda(this.parceiro?.idParceiro, this.idsGrupoDeProduto , this.idsProduto);

                MaquinaAVendaAdapter adapter = new MaquinaAVendaAdapter(this, listMaquinasAVenda);

                ovLV_MaquinasAVenda.Adapter = adapter;

                ovLBL_Resultado.Visibility = ViewStates.Visible;
                ovBTN_Consultar.Enabled = true;
                SetProgressBarIndeterminateVisibility(false);
            }
            catch (Exception e)
            {
                SetProgressBarIndeterminateVisibility(false);
                ovBTN_Consultar.Enabled = true;
                DCUtils.EnviaInsights(e);
            }
        }
    }
}
