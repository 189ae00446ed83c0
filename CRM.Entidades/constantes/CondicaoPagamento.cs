using CRM.Entidades.enums;

namespace CRM.Entidades.constantes
{
    /// <summary>Payment condition kinds under the short name the item screen uses.</summary>
    public static class CondicaoPagamento
    {
        public const PVTipoCondicaoPagamento POR_UNIDADE = PVTipoCondicaoPagamento.POR_UNIDADE;
    }
}
