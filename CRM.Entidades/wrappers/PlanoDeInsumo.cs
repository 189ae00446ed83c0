using CRM.Entidades.enums;

namespace CRM.Entidades.wrappers
{
    /// <summary>
    /// An input plan of the partner as the origin of an order item: the season (or crop) the
    /// item's product was planned for.
    /// </summary>
    public class PlanoDeInsumo
    {
        public long IDPlanoDeInsumo { get; set; }
        public PlanoDeInsumoTipo Tipo { get; set; }
        public long? IDSafra { get; set; }
        public long? IDCultura { get; set; }
        public string Descricao { get; set; }
    }
}
