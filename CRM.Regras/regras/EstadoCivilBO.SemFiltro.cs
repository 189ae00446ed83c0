using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    public partial class EstadoCivilBO
    {
        /// <summary>
        /// Every marital status (no text filter).
        /// </summary>
        public List<Estadocivil> GetListEstadosCivil()
        {
            return GetListEstadosCivil("");
        }
    }
}
