using System;

namespace CRM.Entidades.container.MultiClassificacaoParceiro
{
    /// <summary>An item of classification already taken, with its validity window.</summary>
    public class ConteinerItemEVigenciaClassificao
    {
        public long IDItemClassificacaoParceiro { get; set; }
        public DateTime? DataInicioVigencia { get; set; }
        public DateTime? DataFimVigencia { get; set; }
    }
}
