namespace CRM.Entidades.enums
{
    public enum QuestionarioGeralAplicadoSituacao
    {
        Aberto
    }
}
