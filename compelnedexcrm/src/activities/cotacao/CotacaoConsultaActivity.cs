using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.cotacao;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.cotacao
{
    /// <summary>
    /// The quotations (CotacaoListaAdapter), newest as the DAO gives them; a tap makes the quote
    /// the current one (CotacaoBO.DBCotacao with its items) and opens its items
    /// (CotacaoItemConsultaActivity). The list is read again when that screen returns.
    /// </summary>
    [Activity(Label = "CotacaoConsultaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class CotacaoConsultaActivity : CRMActivity
    {
        private ListView ovLV_Cotacoes => FindViewById<ListView>(Resource.Id.ovLV_Cotacoes);
        private TextView ovTXT_SemCotacoes => FindViewById<TextView>(Resource.Id.ovTXT_SemCotacoes);
        private List<Cotacao> cotacoes = new List<Cotacao>();

        public CotacaoConsultaActivity() : base(Resource.String.cotacao_consulta_titulo, "")
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_cotacao_consulta);
            ovLV_Cotacoes.ItemClick += (s, e) =>
            {
                var cotacao = cotacoes[e.Position];
                CotacaoBO.DBCotacao = new CotacaoDAO().GetCotacao(cotacao.IDCotacao) ?? cotacao;
                CotacaoBO.DBCotacaoItens = new CotacaoItemDAO().GetItens(cotacao.IDCotacao) ?? new List<CotacaoItem>();
                StartActivityForResult(new Intent(this, typeof(CotacaoItemConsultaActivity)), 0);
            };
            PreencheLista();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheLista();
        }

        private void PreencheLista()
        {
            cotacoes = new CotacaoDAO().GetCotacoes(null, null) ?? new List<Cotacao>();
            ovLV_Cotacoes.Adapter = new CotacaoListaAdapter(this, cotacoes);
            ovTXT_SemCotacoes.Visibility = cotacoes.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
