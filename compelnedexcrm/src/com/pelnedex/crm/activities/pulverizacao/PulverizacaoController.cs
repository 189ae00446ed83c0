using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.pulverizacao
{
    /// <summary>
    /// Shared static state of the spraying screens: the spraying being edited, with its products
    /// and signatures, which the product and signature screens change in place.
    /// </summary>
    public static class PulverizacaoController
    {
        public static PulverizacaoNova PulverizacaoNovaEntidade { get; set; }
    }
}
