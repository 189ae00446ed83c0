namespace CRM.Entidades.container
{
    public class ContainerVerificaConfiguracaoLimiteDeCredito
    {
        public bool VerificaExibeLimiteDeCredito { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDSafra { get; set; }
        public long? IDFilial { get; set; }
        public long IDAreaDeNegocio { get; set; }
        public string MenssagemLimiteIndisponivel { get; set; }
    }
}
