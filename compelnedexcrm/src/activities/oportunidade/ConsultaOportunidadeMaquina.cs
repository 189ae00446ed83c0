using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.oportunidade;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.domain.oportunidade;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// Lists the used machines of one opportunity (extra "idOportunidade") with
    /// OportunidadeMaquinaAdapter; the adapter's remove button asks first and then calls
    /// RemoverMaquinarioOportunidade.
    /// </summary>
    [Activity(Label = "ConsultaOportunidadeMaquina", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ConsultaOportunidadeMaquina : CRMActivity
    {
        private ListView ovLV_Maquinas => FindViewById<ListView>(Resource.Id.ovLV_Maquinas);
        private LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.LO_Vazio);

        private long idOportunidade = -1;
        private List<OportunidadeMaquina> maquinas;

        public ConsultaOportunidadeMaquina() : base(Resource.String.ObraMaquinas, "", true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ConsultaOportunidadeMaquina);

            idOportunidade = Intent.GetLongExtra("idOportunidade", -1);

            PreencheList();
        }

        public void PreencheList()
        {
            maquinas = OportunidadeRepository.Instance.GetMaquinasOportunidade(idOportunidade);
            ovLV_Maquinas.Adapter = null;

            if (maquinas.Count > 0)
            {
                ovLV_empty.Visibility = ViewStates.Gone;
                ovLV_Maquinas.Adapter = new OportunidadeMaquinaAdapter(this, maquinas);
            }
            else
            {
                ovLV_empty.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Removes the machine with this IDOportunidadeMaquina from the opportunity and refreshes
        /// the list.
        /// </summary>
        public void RemoverMaquinarioOportunidade(long idOportunidadeMaquina)
        {
            var maquina = maquinas.FirstOrDefault(x => x.IDOportunidadeMaquina == idOportunidadeMaquina);
            if (maquina != null)
            {
                OportunidadeRepository.Instance.RemoverMaquinarioOportunidade(maquina);
            }

            PreencheList();
        }
    }
}
