using System.Globalization;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A nutrient chosen in the formulator with the quantity it asks for. FormuladorDAO joins the
    /// text of each one with OR into the WHERE of its CODIFICACAOITEM query, so ToString gives the
    /// item condition (QUANTIDADE there is renamed to the item's PERCENTUAL column).
    /// </summary>
    public class OrdemResultado
    {
        public string Nutriente { get; set; }
        public decimal Quantidade { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(CI.NUTRIENTE = '{0}' AND CI.QUANTIDADE = {1})",
                (Nutriente ?? string.Empty).Replace("'", "''"), Quantidade);
        }
    }
}
