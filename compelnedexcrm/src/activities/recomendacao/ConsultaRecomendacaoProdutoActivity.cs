/*
 * Lists the recommendations of the shared current attendance and opens RecomendacaoProdutoActivity
 * to view one or add a new one. OnCreate parses the launching Intent's string extras into fields.
 * When an identified occurrence is given, it seeds the shared RegraRecomendacao.recomendacao and
 * completes it in AlimentaRegraRecomendacaoPorOcorrencia. PreencheListRecomendacaoProduto then
 * queries the repository and binds the adapter. Both the item tap and the include menu entry
 * forward this context as extras, and OnActivityResult re-applies the occurrence fields and
 * reloads the list. State lives in the static RegraAtendimento.atendimento,
 * RegraRecomendacao.recomendacao and idPlanoPlantio, so what this screen writes is visible to
 * other screens.
 */
using Android.OS;
using Android.App;
using Android.Views;
using com.pelnedex.crm.adapters.recomendacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.recomendacao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.recomendacao;
using com.pelnedex.crm.contracts.recomendacao;
using com.pelnedex.crm.domain.recomendacao;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;
using System;
using Recomendacao = com.pelnedex.crm.domain.recomendacao.Recomendacao;

namespace com.pelnedex.crm.activities.recomendacao
{
    [Activity(Label = "ConsultaRecomendacaoProduto")]
    public class ConsultaRecomendacaoProdutoActivity : CRMActivity
    {
        Recomendacao recomendacao;
        /// <summary>
        /// -1 means no activity-flow tracking; the occurrence-specific updates in OnActivityResult,
        /// OnOptionsItemSelected and AlimentaRegraRecomendacaoPorOcorrencia only run when this
        /// differs from -1.
        /// </summary>
        long IDFluxoDeAtividadeAcompanhamento = -1;
        long IDFluxoDeAtividadeEtapa = -1;
        long? idOcorrenciaIdentificada;
        decimal? areaByChave;
        long idSafra;
        long? idPropriedade;
        long? idVinculoImobiliario;
        /// <summary>
        /// Static, so the value outlives this instance; OnCreate sets it to null when the extra is
        /// absent so a value left by an earlier instance is not reused.
        /// </summary>
        public static long? idPlanoPlantio;
        long? IDPlantio;
        FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento;
        int culturaPerene;
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiros));
        /// <summary>
        /// Expression-bodied, so FindViewById runs on every access rather than being cached.
        /// </summary>
        Android.Widget.ListView ovLV_RecomendacaoProdutos => FindViewById<Android.Widget.ListView>(Resource.Id.ListView_activity_recomendacao_manuten_recomendacao);
        Android.Widget.LinearLayout ovLL_empty => FindViewById<Android.Widget.LinearLayout>(Resource.Id.LLRecomendacoesEmpty);

        IRecomendacaoRepository RecomendacaoDAO = RecomendacaoRepository.Instance;
        /// <summary>
        /// Evaluated once at construction from the attendance held at that moment; true hides the
        /// include menu item.
        /// </summary>
        bool SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaRecomendacaoProdutoActivity() : base(Resource.Layout.activity_recomendacao_manuten_recomendacao, "", false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Activity_ConsultaRecomendacaoProduto);

            // Every extra here is a string; Convert.ToInt64 and Convert.ToDecimal throw
            // FormatException on non-numeric text, so only empty or absent values are skipped
            // safely.
            if (!Intent.GetStringExtra("idOcorrenciaIdentificada").IsNullOrEmpty())
                idOcorrenciaIdentificada = Convert.ToInt64(Intent.GetStringExtra("idOcorrenciaIdentificada"));

            if (!Intent.GetStringExtra("areaByChave").IsNullOrEmpty())
                areaByChave = Convert.ToDecimal(Intent.GetStringExtra("areaByChave"));

            if (!Intent.GetStringExtra("idSafra").IsNullOrEmpty())
                idSafra = Convert.ToInt64(Intent.GetStringExtra("idSafra"));

            if (!Intent.GetStringExtra("idPropriedade").IsNullOrEmpty())
                idPropriedade = Convert.ToInt64(Intent.GetStringExtra("idPropriedade"));

            if (!Intent.GetStringExtra("idVinculoImobiliario").IsNullOrEmpty())
                idVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("idVinculoImobiliario"));

            if (!Intent.GetStringExtra("idPlanoPlantio").IsNullOrEmpty())
                idPlanoPlantio = Convert.ToInt64(Intent.GetStringExtra("idPlanoPlantio"));
            else
                idPlanoPlantio = null;

            if (!Intent.GetStringExtra("IDFluxoDeAtividadeAcompanhamento").IsNullOrEmpty())
                IDFluxoDeAtividadeAcompanhamento = Convert.ToInt64(Intent.GetStringExtra("IDFluxoDeAtividadeAcompanhamento"));

            if (!Intent.GetStringExtra("IDFluxoDeAtividadeEtapa").IsNullOrEmpty())
                IDFluxoDeAtividadeEtapa = Convert.ToInt64(Intent.GetStringExtra("IDFluxoDeAtividadeEtapa"));

            // IDPlantio may arrive as a long extra (default -1) or as a string extra, and the
            // string wins when present. Example: long 42 and no string gives 42, while neither
            // gives -1, which becomes null below.
            IDPlantio = Convert.ToInt64(Intent.GetLongExtra("IDPlantio", -1));
            // Convert.ToInt32 on a null string returns 0, so a missing CulturaPerene extra becomes
            // 0.
            culturaPerene = Convert.ToInt32(Intent.GetStringExtra("CulturaPerene"));

            if (!Intent.GetStringExtra("IDPlantio").IsNullOrEmpty())
                IDPlantio = Convert.ToInt64(Intent.GetStringExtra("IDPlantio"));
            if (IDPlantio == -1)
                IDPlantio = null;

            // Only with an occurrence is the shared recommendation replaced, with idTalhao taken
            // from idPlanoPlantio; otherwise whatever an earlier screen left there is used as the
            // filter.
            if (idOcorrenciaIdentificada != null)
            {
                RegraRecomendacao.recomendacao = new Recomendacao
                {
                    idSafra = idSafra,
                    idPropriedade = idPropriedade,
                    idVinculoImobiliario = idVinculoImobiliario,
                    idTalhao = idPlanoPlantio,
                    IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento
                };
                AlimentaRegraRecomendacaoPorOcorrencia();
            }

            PreencheListRecomendacaoProduto();
            // Subscribed after the first fill so taps act on the bound adapter.
            ovLV_RecomendacaoProdutos.ItemClick += OvLV_RecomendacaoProdutos_ItemClick;
        }

        int ultimaPosicao;

        void OvLV_RecomendacaoProdutos_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            ultimaPosicao = e.Position;
            // The adapter returns a Java object, so it is cast to the domain Recomendacao before
            // its ids are read.
            recomendacao = e.Parent.GetItemAtPosition(e.Position).Cast<Recomendacao>();
            Android.Content.Intent intent = new Android.Content.Intent(this, typeof(RecomendacaoProdutoActivity));
            intent.PutExtra("idRecomendacao", recomendacao.idRecomendacao.ToString());
            intent.PutExtra("idSafra", recomendacao.idSafra.ToString());
            intent.PutExtra("idVinculoImobiliario", recomendacao.idVinculoImobiliario.ToString());
            intent.PutExtra("idParceiro", recomendacao.idParceiro.ToString());
            intent.PutExtra("idTalhao", recomendacao.idTalhao.ToString());
            intent.PutExtra("idAtendimento", recomendacao.idAtendimento.ToString());
            // A null nullable prints as an empty string, so the receiver sees "" rather than a
            // number.
            intent.PutExtra("idPlanoPlantio", idPlanoPlantio.ToString());
            if (areaByChave.HasValue)
                intent.PutExtra("areaByChave", areaByChave.ToString());
            // These two are sent as long extras, unlike the string extras above, so they must be
            // read back with GetLongExtra.
            intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", IDFluxoDeAtividadeAcompanhamento);
            intent.PutExtra("IDFluxoDeAtividadeEtapa", IDFluxoDeAtividadeEtapa);
            // Null is sent as -1, the same sentinel OnCreate maps back to null.
            intent.PutExtra("IDPlantio", IDPlantio ?? -1);
            intent.PutExtra("CulturaPerene", culturaPerene.ToString());
            DroidUtils.AbreActivity(intent, 0, null);
        }

        private void PreencheListRecomendacaoProduto()
        {
            // A plot id of 0 is normalised to null before it is passed to the query.
            if (RegraRecomendacao.recomendacao?.idTalhao == 0)
                RegraRecomendacao.recomendacao.idTalhao = null;

            // With no shared recommendation, the null-conditionals pass null for season,
            // real-estate link and plot. The result is stored on the shared attendance as well as
            // bound to the adapter.
            RegraAtendimento.atendimento.listRecomendacoes = RecomendacaoDAO
                .findRecomendacoes_ConsultaRecomendacoesAtendimentoAgrupado(RegraAtendimento.atendimento.idAtendimento
                    , RegraRecomendacao.recomendacao?.idSafra
                    , RegraRecomendacao.recomendacao?.idVinculoImobiliario
                    , RegraRecomendacao.recomendacao?.idTalhao
                    , idOcorrenciaIdentificada);

            ovLV_RecomendacaoProdutos.Adapter = new RecomendacaoProdutoAdapter(this, RegraAtendimento.atendimento.listRecomendacoes);

            // Replaces the shared recommendation with a fresh object built from the Intent-derived
            // fields, so values set on the previous object, such as idParceiro or idVariedade, are
            // not carried over.
            if (idOcorrenciaIdentificada != null)
                RegraRecomendacao.recomendacao = new Recomendacao
                {
                    idSafra = idSafra,
                    idPropriedade = idPropriedade,
                    idVinculoImobiliario = idVinculoImobiliario,
                    idTalhao = idPlanoPlantio,
                    IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento,
                };

            // The empty-state layout is shown only when the adapter has zero rows.
            if (ovLV_RecomendacaoProdutos.Adapter.Count > 0)
                ovLL_empty.Visibility = Android.Views.ViewStates.Gone;
            else
                ovLL_empty.Visibility = Android.Views.ViewStates.Visible;
        }

        /// <summary>
        /// Runs after the screen opened from the menu or an item tap returns; the returned data is
        /// not read, and the extras come from this activity's own Intent.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {

            if (idOcorrenciaIdentificada != null && IDFluxoDeAtividadeAcompanhamento != -1)
            {
                // A value of -1 is treated as absent and leaves the current value in place.
                if (!Intent.GetStringExtra("idVariedade").IsNullOrEmpty() && Convert.ToInt64(Intent.GetStringExtra("idVariedade")) != -1)
                    RegraRecomendacao.recomendacao.idVariedade = Convert.ToInt64(Intent.GetStringExtra("idVariedade"));

                if (!Intent.GetStringExtra("idTalhaoFisico").IsNullOrEmpty() && Convert.ToInt64(Intent.GetStringExtra("idTalhaoFisico")) != -1)
                    RegraRecomendacao.recomendacao.idTalhaoFisico = Convert.ToInt64(Intent.GetStringExtra("idTalhaoFisico"));

                RegraRecomendacao.recomendacao.IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento;
                RegraRecomendacao.recomendacao.IDFluxoDeAtividadeEtapa = IDFluxoDeAtividadeEtapa;
                RegraRecomendacao.recomendacao.idPropriedade = idPropriedade;
            }
            PreencheListRecomendacaoProduto();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while the activity is closing leaves the menu unshown.
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.consulta_recomendacao, menu);
            menu.FindItem(Resource.Id.IdHeader_consultaRecomendacao_incluirProduto).SetVisible(!SomenteLeitura);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The partner comes from the shared recommendation when it carries a flow id other
            // than -1 (null counts as -1), and from the attendance otherwise. Example: flow id 7
            // uses recomendacao.idParceiro, and null uses atendimento.idParceiro. A resulting 0 or
            // -1 then falls back to the idParceiro extra.
            long idParceiro = (RegraRecomendacao.recomendacao?.IDFluxoDeAtividadeAcompanhamento ?? -1) != -1 ?
                RegraRecomendacao.recomendacao.idParceiro : RegraAtendimento.atendimento.idParceiro;

            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                if (idParceiro == 0 || idParceiro == -1)
                    idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            if (item.ItemId == Resource.Id.IdHeader_consultaRecomendacao_incluirProduto)
            {
                // When no partner of the user matches this id, a message formatted with the
                // partner nomenclature is shown and nothing is opened.
                int quantidadeParceirosDoUsuario = ParceiroRepository.Instance.findParceirosDoUsuario(idParceiro).Count;

                if (quantidadeParceirosDoUsuario == 0)
                {
                    DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.msgParceiroNaoDefinido), nomenclaturaParceiro), DCMessagePosition.Bottom);
                }
                else
                {
                    Android.Content.Intent intent = new Android.Content.Intent(this, typeof(RecomendacaoProdutoActivity));
                    // Dereferences RegraRecomendacao.recomendacao without a null check, so it must
                    // have been set before the include item is chosen.
                    intent.PutExtra("idSafra", RegraRecomendacao.recomendacao.idSafra.ToString());
                    intent.PutExtra("idVinculoImobiliario", RegraRecomendacao.recomendacao.idVinculoImobiliario.ToString());
                    intent.PutExtra("idParceiro", idParceiro.ToString());
                    intent.PutExtra("idTalhao", RegraRecomendacao.recomendacao.idTalhao.ToString());
                    intent.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());
                    intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", IDFluxoDeAtividadeAcompanhamento);
                    intent.PutExtra("IDFluxoDeAtividadeEtapa", IDFluxoDeAtividadeEtapa);
                    intent.PutExtra("CulturaPerene", culturaPerene.ToString());

                    // Variety and physical plot travel on the shared recommendation, not as
                    // extras.
                    if (!Intent.GetStringExtra("idVariedade").IsNullOrEmpty() && Convert.ToInt64(Intent.GetStringExtra("idVariedade")) != -1)
                        RegraRecomendacao.recomendacao.idVariedade = Convert.ToInt64(Intent.GetStringExtra("idVariedade"));

                    if (!Intent.GetStringExtra("idTalhaoFisico").IsNullOrEmpty() && Convert.ToInt64(Intent.GetStringExtra("idTalhaoFisico")) != -1)
                        RegraRecomendacao.recomendacao.idTalhaoFisico = Convert.ToInt64(Intent.GetStringExtra("idTalhaoFisico"));

                    if (idOcorrenciaIdentificada != null)
                        intent.PutExtra("idOcorrenciaIdentificada", idOcorrenciaIdentificada.ToString());

                    if (idPlanoPlantio != null)
                        intent.PutExtra("idPlanoPlantio", idPlanoPlantio.ToString());

                    if (areaByChave.HasValue)
                        intent.PutExtra("areaByChave", areaByChave.ToString());

                    intent.PutExtra("IDPlantio", IDPlantio ?? -1);

                    // In the occurrence-with-flow case the partner, flow ids and property are also
                    // written to the shared recommendation before launch.
                    if (idOcorrenciaIdentificada != null && IDFluxoDeAtividadeAcompanhamento != -1)
                    {
                        RegraRecomendacao.recomendacao.idParceiro = idParceiro;
                        // Updates the static idPlanoPlantio after the extra for it has already
                        // been put on the intent, so only later reads see the new value.
                        if (!Intent.GetStringExtra("idPlanoPlantio").IsNullOrEmpty())
                            idPlanoPlantio = Convert.ToInt64(Intent.GetStringExtra("idPlanoPlantio"));

                        if (!Intent.GetStringExtra("idVariedade").IsNullOrEmpty() && Convert.ToInt64(Intent.GetStringExtra("idVariedade")) != -1)
                            RegraRecomendacao.recomendacao.idVariedade = Convert.ToInt64(Intent.GetStringExtra("idVariedade"));

                        if (!Intent.GetStringExtra("idTalhaoFisico").IsNullOrEmpty() && Convert.ToInt64(Intent.GetStringExtra("idTalhaoFisico")) != -1)
                            RegraRecomendacao.recomendacao.idTalhaoFisico = Convert.ToInt64(Intent.GetStringExtra("idTalhaoFisico"));

                        RegraRecomendacao.recomendacao.IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento;
                        RegraRecomendacao.recomendacao.IDFluxoDeAtividadeEtapa = IDFluxoDeAtividadeEtapa;
                        RegraRecomendacao.recomendacao.idPropriedade = idPropriedade;
                    }

                    // Request code 0; the result returns through OnActivityResult, which reloads
                    // the list.
                    StartActivityForResult(intent, 0);

                }


            }
            // The base handler is called for every item, including the one handled above.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Only called from OnCreate after the shared recommendation has been created, so the
        /// dereferences below do not see null there.
        /// </summary>
        private void AlimentaRegraRecomendacaoPorOcorrencia()
        {
            if (idOcorrenciaIdentificada != null && IDFluxoDeAtividadeAcompanhamento != -1)
            {
                long idParceiro = (RegraRecomendacao.recomendacao.IDFluxoDeAtividadeAcompanhamento ?? -1) != -1 ?
                    RegraRecomendacao.recomendacao.idParceiro : RegraAtendimento.atendimento.idParceiro;

                if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                    if (idParceiro == 0 || idParceiro == -1)
                        idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

                RegraRecomendacao.recomendacao.idParceiro = idParceiro;

                // Changes only the static field; the idTalhao already stored on the shared
                // recommendation keeps its earlier value.
                if (!Intent.GetStringExtra("idPlanoPlantio").IsNullOrEmpty())
                    idPlanoPlantio = Convert.ToInt64(Intent.GetStringExtra("idPlanoPlantio"));

                if (!Intent.GetStringExtra("idVariedade").IsNullOrEmpty() && Convert.ToInt64(Intent.GetStringExtra("idVariedade")) != -1)
                    RegraRecomendacao.recomendacao.idVariedade = Convert.ToInt64(Intent.GetStringExtra("idVariedade"));

                if (!Intent.GetStringExtra("idTalhaoFisico").IsNullOrEmpty() && Convert.ToInt64(Intent.GetStringExtra("idTalhaoFisico")) != -1)
                    RegraRecomendacao.recomendacao.idTalhaoFisico = Convert.ToInt64(Intent.GetStringExtra("idTalhaoFisico"));

                RegraRecomendacao.recomendacao.IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento;
                RegraRecomendacao.recomendacao.IDFluxoDeAtividadeEtapa = IDFluxoDeAtividadeEtapa;
                RegraRecomendacao.recomendacao.idPropriedade = idPropriedade;
            }
        }
    }
}
