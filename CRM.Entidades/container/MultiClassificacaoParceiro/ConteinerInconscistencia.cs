using System.Collections.Generic;

namespace CRM.Entidades.container.MultiClassificacaoParceiro
{
    public class ConteinerInconscistencia
    {
        /// <summary>The problems found while saving a partner classification, one a line.</summary>
        public List<Inconscistencia> ListInconscistencias { get; set; } = new List<Inconscistencia>();
    }

    /// <summary>One problem found while saving a partner classification.</summary>
    public class Inconscistencia
    {
        public long IDParceiro { get; set; }
        public string Descricao { get; set; }
    }
}
