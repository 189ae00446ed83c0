using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    /// <summary>
    /// The extra data a visit carries beside its own columns: the partner it was made for.
    /// </summary>
    public class AtendimentoOtherData
    {
        public Parceiro parceiro { get; set; }
    }
}
