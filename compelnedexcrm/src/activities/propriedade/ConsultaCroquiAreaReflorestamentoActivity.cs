/*
 * Lists the croquis built from the points of one physical plot and opens the point-collection
 * screen for a tapped croqui or a new one. OnCreate reads the partner ID and an optional plot ID
 * from the intent. PreencheListCroqui then loads the points through GetPontosDoCroqui, turns them
 * into croquis with RegraCroqui and binds them to the list. The add action starts the collection
 * screen for a result, so OnActivityResult rebuilds the list when it returns. IDParceiro and
 * IDTalhaoFisico are set once in OnCreate and read by every handler afterwards.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.croqui;
using com.pelnedex.crm.adapters.croqui;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.croqui;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.croquiponto;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.especieflorestal;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal;

namespace com.pelnedex.crm.activities.propriedade
{
    [Activity(Label = nameof(ConsultaCroquiAreaReflorestamentoActivity), ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaCroquiAreaReflorestamentoActivity : CRMActivity
    {
        #region VAR
        private long IDParceiro;
        /// <summary>
        /// Stays null when the "IDTalhaoFisico" extra is missing or empty. In that case the map
        /// action is hidden, no "idPropriedade" extra is forwarded, and -1 is used as the plot ID
        /// when loading points.
        /// </summary>
        private long? IDTalhaoFisico;

        #endregion
        #region COMPONENTES
        /// <summary>
        /// Each access looks the view up again, so these properties only work after SetContentView
        /// has run in OnCreate.
        /// </summary>
        private ListView ovLV_Croquis => FindViewById<ListView>(Resource.Id.ovLV_Croquis);
        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage);

        #endregion

        public ConsultaCroquiAreaReflorestamentoActivity()
            : base(Resource.Layout.leftmenu, string.Empty, true, false)
        {
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, the method returns before the layout, the
            // handler and the list are set up.
            if (FechandoActivity())
                return;
            
            SetContentView(Resource.Layout.consulta_croqui_area_reflorestamento);

            ovLV_Croquis.ItemClick += ovLV_Croquis_ItemClick;

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDTalhaoFisico")))
                IDTalhaoFisico = Convert.ToInt32(Intent.GetStringExtra("IDTalhaoFisico"));

            // There is no emptiness check here. A missing extra is a null string, which
            // Convert.ToInt32 turns into 0, while an empty string throws FormatException.
            IDParceiro = Convert.ToInt32(Intent.GetStringExtra("IDParceiro"));

            PreencheListCroqui();
        }

        void ovLV_Croquis_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The item at the tapped position is one of the Croqui objects that PreencheListCroqui
            // passed to the adapter.
            var croqui = e.Parent.GetItemAtPosition(e.Position).Cast<Croqui>();

            var intent = new Android.Content.Intent(this, typeof(ColetaPontosActivity));
            intent.PutExtra("idCroqui", croqui.idCroqui.ToString());
            intent.PutExtra("idParceiro", IDParceiro.ToString());
            intent.PutExtra("tableCroqui", "TALHAOFISICO");
            intent.PutExtra("tableCroquiPonto", "TALHAOFISICOCROQUIPONTO");
            intent.PutExtra("croquiArea", true);
            intent.PutExtra("descricao", croqui.descricao);
            intent.PutExtra("parceiro_nome", ParceiroRepository.Instance.GetPorID(IDParceiro).nome);
            // Sends the croqui's point IDs as one comma-separated string, for example points 3 and
            // -1 give "3,-1".
            intent.PutExtra("pontos", string.Join(",", croqui.listCroquiPonto.Select(o => o.idPropriedadePonto)));

            if (IDTalhaoFisico != null)
                intent.PutExtra("idPropriedade", IDTalhaoFisico?.ToString());

            DroidUtils.AbreActivity(intent);
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_consulta_croqui_area_reflorestamento, menu);

            menu.FindItem(Resource.Id.action_add).SetVisible(true);
            // The map action is visible only with a plot ID, which OnOptionsItemSelected relies on
            // when it reads IDTalhaoFisico.Value.
            menu.FindItem(Resource.Id.action_visualizarMap).SetVisible(IDTalhaoFisico != null);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            Android.Content.Intent intent = null;

            switch (item.ItemId)
            {
                case Resource.Id.action_add:
                    intent = new Android.Content.Intent(this, typeof(ColetaPontosActivity));
                    intent.PutExtra("tableCroquiPonto", "TALHAOFISICOCROQUIPONTO");
                    intent.PutExtra("tableCroqui", "TALHAOFISICO");
                    intent.PutExtra("croquiArea", true);
                    intent.PutExtra("descricao", string.Empty);
                    intent.PutExtra("pontos", string.Empty);
                    
                    intent.PutExtra("idParceiro", IDParceiro.ToString());
                    if (IDTalhaoFisico != null)
                        intent.PutExtra("idPropriedade", IDTalhaoFisico?.ToString());
                    // Request code 0 is not checked on return. OnActivityResult reloads the list
                    // for any code and any result.
                    StartActivityForResult(intent, 0);
                    break;

                case Resource.Id.action_visualizarMap:
                    // With no croquis, a message is shown and the map screen is not opened.
                    if (ovLV_Croquis.Adapter.Count > 0)
                    {
                        intent = new Android.Content.Intent(this, typeof(VisualizarCroquiMapsActivity));
                        intent.PutExtra("idCroqui", IDTalhaoFisico.Value.ToString());
                        intent.PutExtra("tableCroqui", "TALHAOFISICO");
                        intent.PutExtra("tableCroquiPonto", "TALHAOFISICOCROQUIPONTO");
                        // This extra goes out as the string "True", while the item-click path
                        // sends a bool for the same key.
                        intent.PutExtra("croquiArea", true.ToString());
                        StartActivity(intent);
                    }
                    else
                    {
                        DCUtils.MostraMensagem(string.Empty, global::com.pelnedex.crm.Resource.String.croqui_atencao_visualizar_mapa, DCMessagePosition.Center);
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private List<CroquiPonto> GetPontosDoCroqui()
        {
            var listCroquiPonto = new List<CroquiPonto>();

            CRM_Mobile.Data.com.pelnedex.arquitetura.repository.especieflorestal.TipoDeEspecieFlorestalFaixaEtariaEspecieRepository espeRep = TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance;

            var talhaoFisicoCroquiPonto = new List<TalhaoFisicoCroquiPonto>();
            var talhaoFisicoCroquiPontoNegativos = new List<TalhaoFisicoCroquiPonto>();

            var l = espeRep.GetPontosTalhaoFisico(IDTalhaoFisico ?? -1);

            // Non-negative point IDs are sorted ascending and negative ones descending, and the
            // negatives are then placed first. For example, IDs 5, -2, 3, -1 end up as -1, -2, 3,
            // 5.
            talhaoFisicoCroquiPonto = l.Where(s => s.IDTalhaoFisicoCroquiPonto >= 0).OrderBy(s2 => s2.IDTalhaoFisicoCroquiPonto).ToList() ?? new List<TalhaoFisicoCroquiPonto>();
            talhaoFisicoCroquiPontoNegativos = l.Where(s => s.IDTalhaoFisicoCroquiPonto < 0).OrderByDescending(s2 => s2.IDTalhaoFisicoCroquiPonto).ToList() ?? new List<TalhaoFisicoCroquiPonto>();

            talhaoFisicoCroquiPonto.InsertRange(0, talhaoFisicoCroquiPontoNegativos.AsEnumerable());

            foreach (var item in talhaoFisicoCroquiPonto)
            {
                // The plot-point ID fills all three point ID fields. PontoInicio becomes true only
                // when it equals 1, and Ordem is cast to decimal.
                listCroquiPonto.Add(new domain.croquiponto.CroquiPonto()
                {
                    idCroqui = item.IDTalhaoFisico,
                    idCroquiAreaPonto = item.IDTalhaoFisicoCroquiPonto,
                    idPropriedadePonto = item.IDTalhaoFisicoCroquiPonto,
                    idCroquiPonto = item.IDTalhaoFisicoCroquiPonto,
                    latitude = item.Latitude,
                    longitude = item.Longitude,
                    altitude = item.Altitude,
                    pontoInicio = item.PontoInicio == 1,
                    ordem = (decimal)item.Ordem,
                    descricao = item.Descricao
                });
            }

            return listCroquiPonto;
        }

        private void PreencheListCroqui()
        {
            var lstCroquiPonto = GetPontosDoCroqui();

            // ListPcs runs on the same list before the conversion, so any change it makes to the
            // points is seen by ConverterEmCroqui.
            RegraCroqui.ListPcs(lstCroquiPonto);

            ovLV_Croquis.Adapter = new ConsultaCroquiAdapter(this, RegraCroqui.ConverterEmCroqui(lstCroquiPonto));

            // The empty-state layout is shown only when the adapter holds no croquis.
            if (ovLV_Croquis.Adapter.Count > 0)
                ovEmptyMessage.Visibility = Android.Views.ViewStates.Gone;
            else
                ovEmptyMessage.Visibility = Android.Views.ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            // Reloads the points from the repository, so croquis saved on the collection screen
            // appear without restarting this activity.
            PreencheListCroqui();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
