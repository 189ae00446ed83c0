using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.domain.tipopavimentacao;

namespace com.pelnedex.crm.activities.viagem
{
    /// <summary>
    /// The road surfaces of the trip being edited (ViagemActivity.listTipoPavimentacao), each with
    /// its km; a touch opens PavimentacaoActivity on that surface's position.
    /// </summary>
    [Activity(Label = "ConsultaPavimentacaoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaPavimentacaoActivity : CRMActivity
    {
        private ListView ovLV_Pavimentacao => FindViewById<ListView>(Resource.Id.ovLV_Pavimentacao);
        private LinearLayout ovLL_Empty => FindViewById<LinearLayout>(Resource.Id.ovLL_Pavimentacao_Empty);

        public ConsultaPavimentacaoActivity() : base(Resource.String.pavimentacao_titulo, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_consulta_pavimentacao);
            ovLV_Pavimentacao.ItemClick += OvLV_Pavimentacao_ItemClick;
            PreencheLista();
        }

        private void PreencheLista()
        {
            List<TipoPavimentacao> lista = ViagemActivity.listTipoPavimentacao ?? new List<TipoPavimentacao>();
            List<string> linhas = lista.Select(p => string.Format("{0} - {1} km", p.tipo_pav, Convert.ToDecimal(p.kmParcial).ToString("N2"))).ToList();
            ovLV_Pavimentacao.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, linhas);
            ovLL_Empty.Visibility = lista.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OvLV_Pavimentacao_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(PavimentacaoActivity));
            intent.PutExtra("idPosition", e.Position.ToString());
            StartActivityForResult(intent, 0);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheLista();
            if (resultCode == Result.Ok)
                SetResult(Result.Ok);
        }
    }
}
