/*
 * Lists the recommendations recorded for one attendance and opens the recommendation editor,
 * either to add one from the menu or for a tapped row. The partner and attendance ids arrive as
 * string extras and are passed on as strings. Rows that share safra, property, plot, physical plot
 * and variety collapse into one. The list is reloaded when the editor returns and on back press.
 * Each load also replaces the list held on the static RegraAtendimento.atendimento, so other
 * readers of that object see the latest query result.
 */
using Android.App;
using Android.Content;
using Android.OS;
using com.pelnedex.crm.adapters.plantio;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.recomendacao;
using com.pelnedex.crm.contracts.recomendacao;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.utils;
using System;
using System.Linq;

namespace com.pelnedex.crm.activities.recomendacao
{
    [Activity(Label = "ConsultaRecomendacaoActivity")]
    public class ConsultaRecomendacaoActivity : CRMActivity
    {
        private long idParceiro;
        private long idAtendimento;
        /// <summary>
        /// Recomputed on every access from MobileContext, with the produtor resource string as its
        /// input.
        /// </summary>
        private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor)); } }
        /// <summary>
        /// Looks the view up on each access, so it only works after SetContentView has run in
        /// OnCreate.
        /// </summary>
        private global::Android.Widget.ListView ovLV_Recomendacao { get { return FindViewById<global::Android.Widget.ListView>(Resource.Id.activity_consulta_recomendacoes_list); } }

        private Recomendacao recomendacao;
        private global::Android.Widget.LinearLayout ovLL_empty { get { return this.FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.databaseEmpty); } }

        IRecomendacaoRepository recomendacaoRep = RecomendacaoRepository.Instance;
        /// <summary>
        /// Evaluated once when the activity is constructed, from whatever
        /// RegraAtendimento.atendimento holds then. It is not re-read when the menu is built.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaRecomendacaoActivity() : base(Resource.Layout.activity_consulta_recomendacao, "", true)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports true, all setup is skipped and the list is never
            // loaded.
            if (FechandoActivity()) { return; }
            this.SetContentView(Resource.Layout.activity_recomendacao);

            // Convert.ToInt64 turns a missing (null) extra into 0 and throws FormatException on
            // non-numeric text.
            this.idParceiro = System.Convert.ToInt64(this.Intent.GetStringExtra("idParceiro"));
            this.idAtendimento = System.Convert.ToInt64(this.Intent.GetStringExtra("idAtendimento"));

            // Must follow reading the extras, because the query filters by idAtendimento.
            this.PreencheListRecomendacao();

            this.ovLV_Recomendacao.ItemClick += this.ovLV_Recomendacao_ItemClick;

        }

        public override bool OnCreateOptionsMenu(global::Android.Views.IMenu menu)
        {
            if (FechandoActivity()) { return false; }
            this.MenuInflater.Inflate(Resource.Menu.activity_menu_plantio, menu);
            menu.FindItem(Resource.Id.activity_menu_plantio_plus).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(global::Android.Views.IMenuItem item)
        {
            if (item.ItemId == Resource.Id.activity_menu_plantio_plus)
            {
                // Creation is refused when the lookup for this partner returns no entries. The
                // message inserts the partner nomenclature into the format string.
                if (ParceiroRepository.Instance.findParceirosDoUsuario(this.idParceiro).Count == 0)
                {
                    DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.nao_possui_produtores_atrelados), nomenclaturaParceiro));
                }
                else
                {
                    Intent intent = new Intent(this, typeof(RecomendacaoActivity));

                    intent.PutExtra("idAtendimento", this.idAtendimento.ToString());
                    intent.PutExtra("idParceiro", this.idParceiro.ToString());

                    // Request code 0. OnActivityResult reloads the list whatever the code or
                    // result.
                    this.StartActivityForResult(intent, 0);
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_Recomendacao_ItemClick(object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            Java.Lang.Object obj = e.Parent.GetItemAtPosition(e.Position);

            // Value on idRecomendacao below throws if the tapped row has no id.
            this.recomendacao = obj.Cast<Recomendacao>();

            Intent i = new Intent(this, typeof(RecomendacaoActivity));

            // Unlike the two ids below, this one is put without conversion to string.
            i.PutExtra("idRecomendacao", this.recomendacao.idRecomendacao.Value);
            i.PutExtra("idAtendimento", this.idAtendimento.ToString());
            i.PutExtra("idParceiro", this.idParceiro.ToString());
            i.PutExtra("produtoRecomendacao", -2);

            DroidUtils.AbreActivity(i, 0);
        }

        private void PreencheListRecomendacao()
        {
            RegraAtendimento.atendimento.listRecomendacoes = recomendacaoRep.findRecomendacoes_ConsultaRecomendacoesAtendimento(idAtendimento);
            // Keeps the first row of each group, in the order the groups first appear. Example:
            // three rows where two match on all five keys give two list rows. The unfiltered list
            // stays on the shared atendimento.
            var recomendacoes = RegraAtendimento.atendimento.listRecomendacoes.GroupBy(s => new
            {
                s.idSafra,
                s.idPropriedade,
                s.idTalhao,
                s.idTalhaoFisico,
                s.idVariedade
            }).Select(s => s.FirstOrDefault()).ToList();
            ovLV_Recomendacao.Adapter = new RecomendacaoAdapter(this, recomendacoes, nomenclaturaParceiro);

            // With zero rows the empty-state layout is shown instead of hiding it.
            if (ovLV_Recomendacao.Adapter.Count > 0) { ovLL_empty.Visibility = global::Android.Views.ViewStates.Gone; }
            else { ovLL_empty.Visibility = global::Android.Views.ViewStates.Visible; }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            this.PreencheListRecomendacao();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // Reloads before closing so the shared atendimento list is current for the caller.
            this.PreencheListRecomendacao();
            base.OnBackPressed();
        }
    }
}
