namespace CRM.Entidades.enums
{
    /// <summary>
    /// Kind of a marketing campaign goal (CAMPANHAMARKETINGOBJETIVO.TIPOOBJETIVOCAMPANHA). No part
    /// names a member, so a kind reads as its number.
    /// </summary>
    public enum TipoObjetivoCampanha
    {
    }
}
