namespace CRM.Entidades.enums
{
    public enum FiltroQuestionarioGeralTipoQuestionario
    {
    }
}
