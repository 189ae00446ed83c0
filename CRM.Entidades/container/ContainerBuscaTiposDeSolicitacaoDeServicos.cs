namespace CRM.Entidades.container
{
    public class ContainerBuscaTiposDeSolicitacaoDeServicos
    {
        public string DESCRIAO_ATENDIMENTO { get; set; }
    }
}
