using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Picks the stages of a competitor product of the field held by CampoDemonstrativoController:
    /// the one with id "IDCampoDemonstrativoProdutoConcorrente", or, when that is -1, the one at
    /// "posicao" in the field's competitor list.
    /// </summary>
    [Activity(Label = "CampoDemonstrativoProdutoConcorrenteEstagioMultiActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class CampoDemonstrativoProdutoConcorrenteEstagioMultiActivity : CampoDemonstrativoProdutoEstagioMultiActivity
    {
        protected override List<Estagio> EstagiosDoItem()
        {
            var lista = CampoDemonstrativoController.CampoDemonstrativo?.ListaProdutoConcorrente;
            if (lista == null) return null;
            long id = Intent.GetLongExtra("IDCampoDemonstrativoProdutoConcorrente", -1);
            int posicao = Intent.GetIntExtra("posicao", -1);
            var concorrente = id != -1 ? lista.FirstOrDefault(c => c.IDCampoDemonstrativoProdutoConcorrente == id)
                : posicao >= 0 && posicao < lista.Count ? lista[posicao] : null;
            if (concorrente == null) return null;
            return concorrente.ListEstagio ?? (concorrente.ListEstagio = new List<Estagio>());
        }
    }
}
