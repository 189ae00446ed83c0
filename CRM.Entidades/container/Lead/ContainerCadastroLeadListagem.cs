using CRM.Entidades.entidades;

namespace CRM.Entidades.container.Lead
{
    public class ContainerCadastroLeadListagem
    {
        public long IDEtapaLead { get; set; }
        public string Etapa { get; set; }
        public long? IDLead { get; set; }
        public string UltimaAtualizacao { get; set; }
        public entidades.Lead LeadEntidade { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
    }
}
