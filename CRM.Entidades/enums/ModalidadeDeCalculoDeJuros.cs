namespace CRM.Entidades.enums
{
    public enum ModalidadeDeCalculoDeJuros
    {
        ComposicaoParcela,
        Tabela,
        Juroscomposto
    }
}
