namespace CRM.Entidades.enums
{
    public enum ConfiguradorGeralDePedidoOpcoesEnum
    {
        Confirmar,
        Obrigatorio
    }
}
