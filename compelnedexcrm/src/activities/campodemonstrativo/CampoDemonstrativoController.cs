/*
 * Holds the demonstration-field state shared statically between the activity's parts: the record,
 * product, configurator and two editing flags.
 */
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public static class CampoDemonstrativoController
    {
        /// <summary>
        /// This is the record PreencheCampos reads when filling the form.
        /// </summary>
        public static CampoDemonstrativo CampoDemonstrativo { get; set; }

        public static CampoDemonstrativoProduto CampoDemonstrativoProduto { get; set; }

        public static ConfiguradorCampoDemonstrativo ConfiguradorCampoDemonstrativo { get; set; }

        public static bool EditarCampoDemonstrativoPorSituacao { get; set; }

        public static bool RemoveuTodosProdutosEditando { get; set; }
    }
}
