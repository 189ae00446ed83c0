using System;

namespace CRM.Entidades.UDT
{
    /// <summary>
    /// A service of a service request still waiting for its calendar entry.
    /// </summary>
    public class SSServicoEmailContainer
    {
        public long IDParceiro { get; set; }
        public long IDLocal { get; set; }
        public string Endereco { get; set; }
        public long IDServico { get; set; }
        public DateTime DataHoraInicio { get; set; }
        public DateTime DataHoraFim { get; set; }
        public long IDUsuario { get; set; }
        public long? IDFilial { get; set; }
        public string Descricao { get; set; }
        public long IDSSServico { get; set; }
    }
}
