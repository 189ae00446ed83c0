using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.adapters.campodemonstrativo;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Picks the stages of the product held in CampoDemonstrativoController.CampoDemonstrativoProduto
    /// among the stages of the field's season: a tap ticks or unticks a stage, and the product's
    /// stage list follows at once (read-only fields do not change).
    /// </summary>
    [Activity(Label = "CampoDemonstrativoProdutoEstagioMultiActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class CampoDemonstrativoProdutoEstagioMultiActivity : CRMActivity
    {
        private ListView ovLV_Estagios => FindViewById<ListView>(Resource.Id.ovLV_EstagiosCampoDemonstrativo);

        private List<Estagio> estagios = new List<Estagio>();

        public CampoDemonstrativoProdutoEstagioMultiActivity() : base(Resource.String.campo_demonstrativo_estagios_titulo, string.Empty, true, false) { }

        /// <summary>The stage list this screen edits.</summary>
        protected virtual List<Estagio> EstagiosDoItem()
        {
            var produto = CampoDemonstrativoController.CampoDemonstrativoProduto;
            if (produto == null) return null;
            return produto.ListEstagio ?? (produto.ListEstagio = new List<Estagio>());
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.campodemonstrativo_estagio_multi);

            var selecionados = EstagiosDoItem();
            if (selecionados == null)
            {
                Finish();
                return;
            }

            estagios = await new EstagioDAO().GetListPorSafraParaCampoDemonstrativoAsync(CampoDemonstrativoController.CampoDemonstrativo?.IDSafra) ?? new List<Estagio>();
            foreach (var estagio in estagios)
                estagio.MultiSeletorChecked = selecionados.Any(s => s.IDEstagio == estagio.IDEstagio);
            ovLV_Estagios.Adapter = new CampoDemonstrativoProdutoEstagioMultiAdapter(this, estagios);

            ovLV_Estagios.ItemClick += (sender, e) =>
            {
                if (CampoDemonstrativoController.CampoDemonstrativo?.SomenteLeitura == true) return;
                var estagio = estagios[e.Position];
                estagio.MultiSeletorChecked = !estagio.MultiSeletorChecked;
                selecionados.RemoveAll(s => s.IDEstagio == estagio.IDEstagio);
                if (estagio.MultiSeletorChecked)
                    selecionados.Add(estagio);
                (ovLV_Estagios.Adapter as CampoDemonstrativoProdutoEstagioMultiAdapter).NotifyDataSetChanged();
            };
            SetResult(Result.Ok);
        }
    }
}
