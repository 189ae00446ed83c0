/*
 * Shows the current partner's machine potential figures, queried from the machine repository by
 * partner id each time the screen is created and again after any activity result.
 */
using Android.App;
using System.Collections.Generic;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "PotencialMaquinaActivity")]
    public class PotencialMaquinaActivity : CRMActivity
    {
        #region Layout

        private Android.Widget.ListView ovLV_MaquinasPotencial { get { return FindViewById<Android.Widget.ListView>(Resource.Id.ovLV_MaquinasPotencial); } }
        private Android.Widget.LinearLayout ovEmpty => FindViewById<Android.Widget.LinearLayout>(Resource.Id.ovEmpty);

        #endregion Layout

        #region CICLOS DE VIDA

        public PotencialMaquinaActivity() : base(2131560555, "", false, false) { }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consultapotencialmaquina);
            preencheList();
        }

        #endregion CICLOS DE VIDA

        #region METODOS
        private global::com.pelnedex.crm.contracts.maquina.IMaquinaRepository maquinaDAO = arquitetura.repository.maquina.MaquinaRepository.Instance;

        public void preencheList()
        {
            // The query runs on every call and nothing is cached, so each refresh reads current
            // repository data.
            List<domain.maquinapotencial.MaquinaPotencial> listMaquinaPotencias = maquinaDAO.GetPotencialMaquina(arquitetura.regras.parceiro.RegraParceiro.parceiro.idParceiro);

            // An empty result shows the placeholder and leaves the adapter unset.
            if (listMaquinaPotencias.Count > 0)
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                var maquinaadapter = new adapters.parceiro.MaquinaPotencialAdapter(this, listMaquinaPotencias);
                ovLV_MaquinasPotencial.Adapter = maquinaadapter;
            }
            else
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        #endregion METODOS

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The list is rebuilt for every request code and result, including cancellations.
            preencheList();
        }
    }
}
