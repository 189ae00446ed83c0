/*
 * Shows the Lei do Bem records attached to one travel expense, whose ID arrives as the string
 * extra "IDDespesaViagem". OnCreate loads that expense and calls CarregaLista. CarregaLista
 * reloads the expense's Lei do Bem records and the trip's expense list from ViagemRepository, then
 * lists only records not marked excluded. Tapping a row opens DespesaLeiDoBemActivity for that
 * record with request code 0; an Ok result for that code reloads the list. The add entry is hidden
 * when RegraViagem.viagem exists and disallows changes. When the trip is already approved, tapping
 * add shows a message instead of opening the form.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.viagem;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.despesaviagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.utils;
using CRMSync.Common;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.viagem
{
    [Activity(Label = "ConsultaDespesaLeiDoBemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaDespesaLeiDoBemActivity : CRMActivity
    {
        /// <summary>
        /// Stays 0 when the intent carries no ID; the same value is then forwarded to the detail
        /// screen and used for the repository lookup.
        /// </summary>
        private long idDespesaViagem = 0;
        private DespesaViagem despesa;
        
        /// <summary>
        /// Builds a new formatter on every read, so changing CurrencyNegativePattern never alters
        /// one shared instance. Pattern 1 renders negatives as a leading minus before the symbol,
        /// as in -$n.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetariaSemPrefixo
        {
            get
            {
                System.Globalization.NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao());
                configMonetariaSemPrefixo.CurrencyNegativePattern = 1;
                return configMonetariaSemPrefixo;
            }
        }

        private TableLayout ovTLParent
        {
            get { return (TableLayout)FindViewById(Resource.Id.ovTLParent); }
        }

        private ListView ovLV_ServicosLeiDoBem
        {
            get { return (ListView)FindViewById(Resource.Id.ovLV_ServicosLeiDoBem); }
        }

        private LinearLayout ovLL_Empty
        {
            get { return (LinearLayout)FindViewById(Resource.Id.ovLL_Empty); }
        }

        private System.Globalization.NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao());

        private ViagemRepository viagemDAO = ViagemRepository.Instance;
        
        /// <summary>
        /// Unused
        /// </summary>
        private bool _primeiraVez = true;

        /// <summary>
        /// Both start at 0 and are sent as string extras when a new record is added.
        /// </summary>
        private decimal valorPendente = 0;
        private decimal percentualPendente = 0;

        public ConsultaDespesaLeiDoBemActivity() : base(Drarator.Commom.TZ.TXT_LEIDOBEM(), string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.frag_consultadespesaleidobem);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDDespesaViagem")))
            {
                // The extra is a string, so it is checked for null or empty first; Convert.ToInt64
                // throws FormatException on text that is not a number.
                idDespesaViagem = Convert.ToInt64(Intent.GetStringExtra("IDDespesaViagem"));
                // Only the first element of the returned tuple is kept.
                despesa = RegraDespesaViagem.FindDespesaViagem(idDespesaViagem, false).Item1;
            }

            ovLV_ServicosLeiDoBem.ItemClick += ovLV_ServicosLeiDoBem_ItemClick;
            CarregaLista();
        }

        private void ovLV_ServicosLeiDoBem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked record supplies the ID that tells the detail screen which existing
            // record to open.
            LeiDoBemDespesaViagem obj = e.Parent.GetItemAtPosition(e.Position).Cast<LeiDoBemDespesaViagem>();

            //Abre a tela de Lei do Bem
            Intent abrirDespesaLeiDoBem = new Intent(this, typeof(DespesaLeiDoBemActivity));
            abrirDespesaLeiDoBem.PutExtra("IDDespesaViagem", idDespesaViagem.ToString());
            abrirDespesaLeiDoBem.PutExtra("IDDespesaLeiDoBem", obj.IDDespesaLeiDoBem.ToString());
            // Request code 0 is the one OnActivityResult checks before reloading the list.
            StartActivityForResult(abrirDespesaLeiDoBem, 0);
        }
        
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            
            MenuInflater.Inflate(Resource.Menu.menu_adicionar, menu);
            // The entry is hidden only when a trip is loaded and its permitirAlteracao is false;
            // with no trip loaded, it stays visible.
            if(RegraViagem.viagem != null && RegraViagem.viagem.permitirAlteracao == false)
                menu.FindItem(Resource.Id.mi_adicionar).SetVisible(false);
            else
                menu.FindItem(Resource.Id.mi_adicionar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mi_adicionar)
            {
                // An approved trip blocks adding. The message is shown and no screen opens, even
                // though the menu entry was visible.
                if (RegraViagem.viagem.aprovada)
                    DCUtils.MostraMensagem(Resource.String.mensagem_titulo_viagem_aprovada, Resource.String.mensagem_viagem_aprovada, DCMessagePosition.CENTER);
                else
                {
                    //Abre a tela de Lei do Bem
                    Intent abrirDespesaLeiDoBem = new Intent(this, typeof(DespesaLeiDoBemActivity));
                    abrirDespesaLeiDoBem.PutExtra("IDDespesaViagem", idDespesaViagem.ToString());
                    // decimal.ToString() uses the current culture, so the receiving screen has to
                    // parse these values with the same culture.
                    abrirDespesaLeiDoBem.PutExtra("valorPendente", valorPendente.ToString());
                    abrirDespesaLeiDoBem.PutExtra("percentualPendente", percentualPendente.ToString());
                    DroidUtils.AbreActivity(abrirDespesaLeiDoBem);
                }
            }
            return base.OnOptionsItemSelected(item);
        }
    
        public void CarregaLista()
        {
            // Reloaded from the repository on every call, replacing the expense's in-memory list.
            // This keeps rows saved by the detail screen visible.
            despesa.listLeiDoBemDespesaViagem = viagemDAO.GetListLeiDoBemPorDespesaViagem(idDespesaViagem);
            // The trip's expense list is refreshed at the same time, so other screens that read
            // RegraViagem.viagem see current expenses.
            RegraViagem.viagem.listDespesaViagem = ViagemRepository.Instance.findDespesasViagem(RegraViagem.viagem.idViagem.Value);
            // Rows flagged excluido stay in despesa's list but are left out of what is shown.
            ovLV_ServicosLeiDoBem.Adapter = new LeiDoBemDespesaViagemAdapter(this, despesa.listLeiDoBemDespesaViagem.Where(s => s.excluido == false).ToList());
            // Uses the adapter's count after filtering, so a list holding only excluded rows still
            // shows the empty panel.
            ovLL_Empty.Visibility = ovLV_ServicosLeiDoBem.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            
            // Only an Ok result from the row-click request reloads; cancelled or other requests
            // keep the current list.
            if (requestCode == 0 && resultCode == Result.Ok)
            {
                CarregaLista();
            }

            FormElements = el.ItensMenu(ovTLParent);
            fv.PrepareValidation(FormElements, bloqueia: true);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }
    }
}
