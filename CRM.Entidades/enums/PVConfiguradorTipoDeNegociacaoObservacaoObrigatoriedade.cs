namespace CRM.Entidades.enums
{
    public enum PVConfiguradorTipoDeNegociacaoObservacaoObrigatoriedade
    {
        Sim
    }
}
