namespace CRM.Entidades.enums
{
    public enum AvaliacaoMaquinaSituacao
    {
        Aguardando,
        AguardandoValidacao,
        Aguardando_Aprovacao,
        Ativa,
        Corrigida,
        Finalizada,
        FinalizadaDispensada,
        Finalizado,
        Iniciada,
        Offline,
        Pendente,
        Processada,
        Reprovada
    }
}
