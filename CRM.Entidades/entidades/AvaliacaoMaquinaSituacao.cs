namespace CRM.Entidades.entidades
{
    /// <summary>
    /// AVALIACAOMAQUINAAPLICADA.SITUACAO. The DAOs' SQL fixes: a new evaluation is 1 (Pendente,
    /// where the app lets stage 1 be edited as Iniciada), a concluded one 3, and a partner's open
    /// evaluations are 1, 2 and 4.
    /// </summary>
    public enum AvaliacaoMaquinaSituacao
    {
        Pendente = 1,
        Iniciada = 1,
        Aguardando = 2,
        Finalizado = 3,
        Finalizada = 3,
        Ativa = 4,
        AguardandoValidacao = 5,
        Aguardando_Aprovacao = 6,
        Corrigida = 7,
        FinalizadaDispensada = 8,
        Offline = 9,
        Processada = 10,
        Reprovada = 11
    }
}
