namespace CRM.Entidades.enums
{
    public enum PRODUTOS_COM_CHASSI
    {
        Exibir,
        SelecionarOuInformar,
        ExibirObrigatorio,
        SelecionarObrigatorio,
        Selecionar,
        Informar,
        OBRIGATORIO_COM_ESTOQUE
    }
}
