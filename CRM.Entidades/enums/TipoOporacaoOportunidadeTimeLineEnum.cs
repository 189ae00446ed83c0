namespace CRM.Entidades.enums
{
    public enum TipoOporacaoOportunidadeTimeLineEnum
    {
        ATIVIDADE,
        AGENDA_SERVICO,
        SERVICO,
        NOTA
    }
}
