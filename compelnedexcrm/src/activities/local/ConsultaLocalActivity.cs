/*
 * Lists the locations of one partner and opens the edit screen for a chosen location or for a new
 * one. OnCreate reads the intent extras into fields, wires the list click and text-change
 * handlers, then calls ListaLocais. ListaLocais runs again on every keystroke in the description
 * box and whenever a started screen returns. The location list is cached on
 * RegraParceiro.parceiro.listLocal and loaded from the repository only while that list is null, so
 * later refreshes reuse it. The new-location menu item is shown or hidden from the edit lock, the
 * partner nomenclature and the BLOQUEAR_INCLUSAO_LOCAL parameter.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.local;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.local;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.local;


namespace com.pelnedex.crm.activities.local
{
    [Activity(Label = "ConsultaLocalActivity")]
    public class ConsultaLocalActivity : CRMActivity
    {
        private ListView ovLV_Local { get => FindViewById<ListView>(Resource.Id.ovLV_Local); }
        private AutoCompleteTextView ovTXT_Descricao { get => FindViewById<AutoCompleteTextView>(Resource.Id.ovTXT_Descricao); }

        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiro));

        private static bool EXIBIR_SAFRA_SERVICO { get; set; }

        private long idParceiro;
        private bool novoParceiro;
        private bool recebeuDeParceiro;
        private bool atualizarCoordenadas;
        private ILocalRepository localRep = LocalRepository.Instance;
        private List<Local> listLocais = new List<Local>();
        private string listarLocaisEspecificos = string.Empty;


        public ConsultaLocalActivity() : base(2131558485, "", true, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.AF_ListaLocal);
            ovLV_Local.ItemClick += ovLV_Local_ItemClick;

            // idParceiro stays 0 when the extra is missing or empty; a non-numeric value makes
            // Convert.ToInt64 throw.
            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
            {
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            }

            if (!Intent.GetStringExtra("idLocal").IsNullOrEmpty())
            {
                // Comma-separated location ids. For example, "3,7" limits the list to locations 3
                // and 7.
                listarLocaisEspecificos = Intent.GetStringExtra("idLocal");
            }

            // The flag is on for any non-empty value, so even the text "false" turns it on.
            atualizarCoordenadas = !Intent.GetStringExtra("atualizarCoordenadas").IsNullOrEmpty();
            novoParceiro = Intent.GetBooleanExtra("novoParceiro", false);
            recebeuDeParceiro = Intent.GetBooleanExtra("recebeuDeParceiro", false);

            ovTXT_Descricao.TextChanged += ovTXT_Nome_TextChanged;

            ListaLocais();
        }

        private void ovTXT_Nome_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            ListaLocais();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.AA_ConsultaLocal, menu);

            // A missing or blank parameter is treated as "0", which allows adding locations.
            var parametroRestringirCadastroLocais = DataUtils.GetParameterValue("BLOQUEAR_INCLUSAO_LOCAL", CRM.DAO.Contexto.Instance.IDFilial, true);

            if (string.IsNullOrWhiteSpace(parametroRestringirCadastroLocais))
                parametroRestringirCadastroLocais = "0";

            // All three conditions must hold: the partner is not locked for editing, a
            // nomenclature exists, and the parameter is "0".
            menu.FindItem(Resource.Id.ovMI_Novo).SetVisible(!RegraParceiro.parceiro.bloquearEdicao && !string.IsNullOrEmpty(nomenclaturaParceiro) && parametroRestringirCadastroLocais == "0");
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMI_Novo)
            {
                var repository = arquitetura.repository.parceiro.ParceiroRepository.Instance;
                // For an existing partner, the form opens only if the repository finds that
                // partner among the user's partners. Otherwise a message is shown. A new partner
                // skips this check.
                if (novoParceiro == false && !repository.findParceirosDoUsuario(idParceiro, null, true, false, 0).Any())
                    DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.msgNenhumParceiroEncontrado), nomenclaturaParceiro), DCMessagePosition.Bottom);
                else
                {
                    var intent = new Intent(this, typeof(LocalActivity));
                    intent.PutExtra("idParceiro", idParceiro.ToString());
                    // Started for a result so that OnActivityResult refreshes the list when the
                    // form returns.
                    StartActivityForResult(intent, 0);
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ovLV_Local_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = e.Parent.GetItemAtPosition(e.Position).Cast<Local>();

            // Returns without action when the clicked row yields no Local.
            if (item is null) return;

            // restrito is compared through its string form. Only "1" blocks opening the location;
            // null or any other value lets it through.
            if (item.restrito != null)
            {
                if (item.restrito.ToString() == "1")
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msgLimpaLocalNaoPermitidaParceiro), DCMessagePosition.Bottom);
                    return;
                }
            }
            var intent = new Intent(this, typeof(LocalActivity));
            intent.PutExtra("idLocal", item.idLocal.ToString());
            intent.PutExtra("idParceiro", item.idParceiro.ToString());
            // Passed on as a non-empty string, because the receiving side tests only for
            // non-empty.
            if (atualizarCoordenadas)
                intent.PutExtra("atualizarCoordenadas", "true");
            DroidUtils.AbreActivity(intent, 0);
        }

        /// <summary>
        /// Builds the adapter from the cached partner list. The list is narrowed first by the id
        /// list from the intent, then by the typed description. If RegraParceiro.parceiro is null,
        /// the previous listLocais is shown again.
        /// </summary>
        private void ListaLocais()
        {
            string nome = null;

            if (RegraParceiro.parceiro != null)
            {
                // Loaded only once per cached partner object. Every later call reuses the same
                // list, including calls made after a form returns.
                if (RegraParceiro.parceiro.listLocal == null)
                    RegraParceiro.parceiro.listLocal = localRep.findListaLocaisPorParceiro(idParceiro, false, false, false, recebeuDeParceiro);
                listLocais = RegraParceiro.parceiro.listLocal;
                // The id list is split again for each location and matched against idLocal as
                // text. For example, "3,7" keeps ids 3 and 7 and drops 37.
                if (!string.IsNullOrEmpty(listarLocaisEspecificos))
                    listLocais = RegraParceiro.parceiro.listLocal.Where(w => listarLocaisEspecificos.Split(',').Contains(w.idLocal.ToString())).ToList();
            }

            // The unfiltered adapter is set first and is replaced below only when the text filter
            // applies.
            ovLV_Local.Adapter = new LocalAdapter(this, listLocais);

            // Filtering needs at least three characters after trimming. For example, "ab" shows
            // the whole list, while "Faz" keeps every location whose descricao contains "faz" in
            // any letter case.
            if (listLocais.Count != 0 && !System.String.IsNullOrEmpty(ovTXT_Descricao.Text) && ovTXT_Descricao.Text.Trim().Length > 2)
            {
                nome = ovTXT_Descricao.Text.Trim();
                ovLV_Local.Adapter = new LocalAdapter(this, listLocais.Where(s => s.descricao.ToLower().Contains(nome.ToLower())).ToList());
            }
        }

        /// <summary>
        /// The list is refreshed whatever the request or result code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            ListaLocais();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
