namespace CRM.Entidades.enums
{
    public enum AvaliacaoMaquinaAplicadaBloqueioEtapaSituacao
    {
    }
}
