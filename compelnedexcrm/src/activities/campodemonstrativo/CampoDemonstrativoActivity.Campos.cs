using System.Collections.Generic;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public partial class CampoDemonstrativoActivity
    {
        // The rural property picked for the plot is shown in the property field.
        private CustomFormEditText ovTXT_PropriedadeRural => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
        private CustomFormEditText ovTXT_AreaCorrigida => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaCorrigida);
        private CustomFormEditText ovTXT_CentralPivo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CentralPivo);

        /// <summary>Seasons offered by the season picker, kept for its text filter.</summary>
        private List<Safra> listaSafrasDisponiveis = new List<Safra>();

        /// <summary>
        /// The record this screen was opened for: the intent carries its id
        /// ("IDCampoDemonstrativo") and OnCreate loads it into CampoDemonstrativoController.
        /// </summary>
        private T GetEntityIntent<T>() where T : class
        {
            return CampoDemonstrativoController.CampoDemonstrativo as T;
        }
    }
}
