using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.viagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.despesaviagem;

namespace com.pelnedex.crm.activities.viagem
{
    /// <summary>
    /// The expenses of one trip (DespesaAdapter). A touch opens the expense in DespesaViagemActivity;
    /// the add entry opens it empty, unless the trip is already approved. The trip's id, approval
    /// and departure km arrive as string extras and are passed on to the expense screen. As the
    /// expense summary does, the list read becomes the shared trip's (RegraViagem.viagem), which the
    /// expense screen's save checks the other expenses against.
    /// </summary>
    [Activity(Label = "ConsultaDespesaViagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaDespesaViagemActivity : CRMActivity
    {
        private ListView ovLV_Despesas => FindViewById<ListView>(Resource.Id.ovLV_DespesaViagem);
        private LinearLayout ovLL_Empty => FindViewById<LinearLayout>(Resource.Id.ovLL_DespesaViagem_Empty);

        private string idViagem;
        private string viagemAprovada;
        private string kmSaida;
        private List<DespesaViagem> listDespesas = new List<DespesaViagem>();

        public ConsultaDespesaViagemActivity() : base(Resource.String.despesa_viagem_titulo, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_consulta_despesa_viagem);
            idViagem = Intent.GetStringExtra("idViagem");
            viagemAprovada = Intent.GetStringExtra("viagemAprovada");
            kmSaida = Intent.GetStringExtra("kmSaida");
            ovLV_Despesas.ItemClick += OvLV_Despesas_ItemClick;
            PreencheLista();
        }

        private void PreencheLista()
        {
            listDespesas = string.IsNullOrEmpty(idViagem)
                ? new List<DespesaViagem>()
                : ViagemRepository.Instance.findDespesasViagem(Convert.ToInt64(idViagem));
            RegraViagem.viagem.listDespesaViagem = listDespesas;
            ovLV_Despesas.Adapter = new DespesaAdapter(this, listDespesas);
            ovLL_Empty.Visibility = listDespesas.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void AbreDespesa(DespesaViagem despesa)
        {
            Intent intent = new Intent(this, typeof(DespesaViagemActivity));
            intent.PutExtra("idViagem", idViagem);
            intent.PutExtra("viagemAprovada", viagemAprovada);
            intent.PutExtra("kmSaida", kmSaida);
            if (despesa != null)
                intent.PutExtra("idDespesaViagem", despesa.idDespesaViagem.ToString());
            StartActivityForResult(intent, 0);
        }

        private void OvLV_Despesas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            AbreDespesa(listDespesas[e.Position]);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.viagem_consulta_adicionar, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMNU_Viagem_Adicionar)
            {
                // An approved trip takes no new expenses.
                if (Convert.ToBoolean(viagemAprovada))
                    return true;
                AbreDespesa(null);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheLista();
            // The trip screen recalculates its cost from the expenses when this one returns.
            SetResult(Result.Ok);
        }
    }
}
