namespace CRM.Entidades.enums
{
    public enum ConfiguradorPainelAtendimentos_SimNao
    {
        Nao = 0,
        Sim = 1
    }
}
