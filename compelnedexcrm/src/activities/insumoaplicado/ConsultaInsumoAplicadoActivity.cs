/*
 * Lists the applied inputs of the current attendance for one partner and can narrow them to a
 * single chosen property. OnCreate reads the partner and attendance ids from the intent and fills
 * the list. It then wires the property field and the list items. The items come from
 * RegraAtendimento.atendimento.listInsumoAplicado, which is shared with other screens and loaded
 * from the repository only while null. Both the add action and a tapped item open
 * InsumoAplicadoActivity with the ids, and OnActivityResult refills the list afterwards.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.insumoaplicado;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.contracts.insumoaplicado;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.contracts.vinculoimobiliario;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.insumoaplicado;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using Exception = System.Exception;
using InsumoAplicadoRep = com.pelnedex.crm.arquitetura.repository.insumoaplicado.InsumoAplicadoRepository;
using ParceiroRep = com.pelnedex.crm.arquitetura.repository.parceiro.ParceiroRepository;
using PropriedadeRep = com.pelnedex.crm.arquitetura.repository.propriedade.PropriedadeRepository;
using VinculoImobiliarioRep = com.pelnedex.crm.arquitetura.repository.vinculoimobiliario.VinculoImobiliarioRepository;

namespace com.pelnedex.crm.activities.insumoaplicado
{
    [Activity(Label = "ConsultaInsumoAplicadoActivity")]
    public class ConsultaInsumoAplicadoActivity : CRMActivity
    {
        /// <summary>
        /// Recomputed on every access from MobileContext, using the partner label resource as
        /// input.
        /// </summary>
        private string nomenclaturaParceiro { get {return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.label_parceiro)); } }
        private long idParceiro;
        private long idAtendimento;
        private VinculoImobiliario propriedadeSelecionado = null;
        /// <summary>
        /// Each of these view properties calls FindViewById on every access, so they only return
        /// views after SetContentView has run.
        /// </summary>
        private EditText ovTXT_Propriedade { get { return FindViewById<EditText>(Resource.Id.ovTXT_Propriedade); } }
        private InsumoAplicado insumoAplicado = null;
        private ListView ovLV_InsumoAplicado { get { return FindViewById<ListView>(Resource.Id.ovLV_InsumoAplicado); } }
        private LinearLayout ovLL_empty { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_empty); } }
        /// <summary>
        /// Evaluated once, when the activity object is constructed, from whatever
        /// RegraAtendimento.atendimento holds at that moment; it controls the visibility of the add
        /// action.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Cache of the partner's properties for the selector; a null or empty list makes the next
        /// click query again.
        /// </summary>
        private List<VinculoImobiliario> listSelectorPropriedade = null;
        IInsumoAplicadoRepository insumoAplicadoRep = InsumoAplicadoRep.Instance;
        IVinculoImobiliarioRepository vinculoImobiliarioRep = VinculoImobiliarioRep.Instance;

        public ConsultaInsumoAplicadoActivity() : base(Resource.String.title_activity_consulta_insumo_aplicado, "", true, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops before inflating the layout or reading extras when FechandoActivity reports
            // the screen is closing.
            if (FechandoActivity()) return;
            this.SetContentView(Resource.Layout.InsumoAplicado);
            // The ids arrive as strings; Convert.ToInt64 turns a missing extra (null) into 0 and
            // throws FormatException on non-numeric text.
            this.idParceiro = System.Convert.ToInt64(this.Intent.GetStringExtra("idParceiro"));
            this.idAtendimento = System.Convert.ToInt64(this.Intent.GetStringExtra("idAtendimento"));
            // Must come after SetContentView because it reaches the ListView and empty-state
            // layout through FindViewById.
            PreencheListInsumoAplicado();
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovLV_InsumoAplicado.ItemClick += ovLV_InsumoAplicado_ItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_add, menu);
            menu.FindItem(Resource.Id.action_add).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_add)
            {
                // Counts the partners returned for idParceiro with isSomenteFisica set; with zero,
                // a message naming the partner label is shown and the form is not opened.
                long qntCadastroParceiro = ((IParceiroRepository)ParceiroRep.Instance).findParceirosDoUsuario(this.idParceiro, null, isSomenteFisica: true).Count;
                if (qntCadastroParceiro == 0)
                {
                    DCUtils.MostraMensagem(
                        message: string.Format(GetString(Resource.String.mensagem_select_e_cadastre), nomenclaturaParceiro),
                        position: DCMessagePosition.CENTER
                    );
                    return base.OnOptionsItemSelected(item);
                }
                Intent intent = new Intent(this, typeof(InsumoAplicadoActivity));
                intent.PutExtra("idParceiro", this.idParceiro.ToString());
                intent.PutExtra("idAtendimento", this.idAtendimento.ToString());
                // Whatever result the form returns, OnActivityResult refreshes the list.
                this.StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            _ = PropriedadeRep.Instance;
            if (this.listSelectorPropriedade == null || this.listSelectorPropriedade.Count == 0)
            {
                // The query runs through DroidUtils.ExecuteTask and is awaited, and its result is
                // kept so later clicks reuse it.
                this.listSelectorPropriedade = await DroidUtils.ExecuteTask(() =>
                {
                    return this.vinculoImobiliarioRep.FindPropriedadesParceiro(this.idParceiro, true);
                });
            }
            // The first callback stores the picked property, shows its description in the field
            // and refilters. The last callback clears the selection and shows every non-excluded
            // item again.
            this.abreSeletorPopup(Resource.String.label_propriedade, this.listSelectorPropriedade, (View)sender, (s1, e1) =>
            {
                var s = e1.Parent.GetItemAtPosition(e1.Position);
                this.propriedadeSelecionado = s.Cast<VinculoImobiliario>();
                ((EditText)sender).Text = propriedadeSelecionado.propriedade_descricao;
                PreencheListInsumoAplicado();
            }, () =>
            {
                return DBNull.Value;
            }, null, (s1, e1) =>
            {
                this.propriedadeSelecionado = null;
                PreencheListInsumoAplicado();
            });
        }

        /// <summary>
        /// Opens the same form as the add action, also passing idInsumoAplicado so it works on the
        /// tapped item; request code 0 leads to the same refresh.
        /// </summary>
        private void ovLV_InsumoAplicado_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var s = e.Parent.GetItemAtPosition(e.Position);
            insumoAplicado = s.Cast<InsumoAplicado>();
            Intent intent = new Intent(this, typeof(InsumoAplicadoActivity));
            intent.PutExtra("idParceiro", idParceiro.ToString());
            intent.PutExtra("idAtendimento", idAtendimento.ToString());
            intent.PutExtra("idInsumoAplicado", insumoAplicado.idinsumoaplicado.ToString());
            DroidUtils.AbreActivity(intent, 0);
        }

        private void PreencheListInsumoAplicado()
        {
            // Lazy load: an empty list is still non-null, so it stays cached and the repository is
            // not queried again.
            if (RegraAtendimento.atendimento.listInsumoAplicado == null)
                RegraAtendimento.atendimento.listInsumoAplicado = this.insumoAplicadoRep.findInsumosAplicadosAtendimentoProdutor(this.idAtendimento, idParceiro);
            // With a selected property whose idPropriedade is 7, only items that are not excluido
            // and have idpropriedade 7 are shown. With no selection, every item that is not
            // excluido is shown.
            decimal? idPropriedadeSelecionado = (propriedadeSelecionado == null ? (decimal?)null : propriedadeSelecionado.idPropriedade);
            var aoAdapter = new InsumoAplicadoAdapter(this, idPropriedadeSelecionado.HasValue ?
                RegraAtendimento.atendimento.listInsumoAplicado.Where(s => !s.excluido && s.idpropriedade == (long)idPropriedadeSelecionado.Value).ToList() :
                RegraAtendimento.atendimento.listInsumoAplicado.Where(s => !s.excluido).ToList()
            );
            ovLV_InsumoAplicado.Adapter = aoAdapter;
            // The empty-state layout is shown only when the filtered adapter has zero items.
            if (ovLV_InsumoAplicado.Adapter.Count > 0)
                ovLL_empty.Visibility = ViewStates.Gone;
            else
                ovLL_empty.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Refilters before calling base, using whatever the shared list now holds; the list is
            // not reloaded from the repository unless it has become null.
            PreencheListInsumoAplicado();
            base.OnActivityResult(requestCode, resultCode, data);
        }

    }
}
