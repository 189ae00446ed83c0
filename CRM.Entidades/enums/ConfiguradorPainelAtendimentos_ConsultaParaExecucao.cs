namespace CRM.Entidades.enums
{
    public enum ConfiguradorPainelAtendimentos_ConsultaParaExecucao
    {
        ConfirmarCarga,
        Reativacao,
        PosVenda,
        LEADSemContatoInicial,
        ClienteSemFrequencia,
        TitulosAPagarVencidos
    }
}
