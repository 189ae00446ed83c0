namespace CRM.Entidades.enums
{
    public enum SituacaoUsuarioEnum
    {
        Inativo,
        Ativo,
        NaoCadastrado,
        ativo,
        inativo
    }
}
