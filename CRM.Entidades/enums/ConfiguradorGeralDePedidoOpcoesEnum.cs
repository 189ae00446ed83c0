namespace CRM.Entidades.enums
{
    /// <summary>How the general order configurator applies an option: not at all, asking for confirmation, or always.</summary>
    public enum ConfiguradorGeralDePedidoOpcoesEnum
    {
        Nao = 0,
        Confirmar = 1,
        Obrigatorio = 2
    }
}
