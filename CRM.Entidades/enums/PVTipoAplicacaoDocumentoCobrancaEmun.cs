namespace CRM.Entidades.enums
{
    public enum PVTipoAplicacaoDocumentoCobrancaEmun
    {
        NaoUtilizarCobrancaETravarCampoUtilizaCobranca,
        GerarCobrancaETravarCampoUtilizaCobranca,
        GerarCobrancaETravarCampoUtilizaCobrancaQuandoExibirUtilizaCobranca,
        NaoTravarCampoUtilizaCobranca,
        Primeiro_Documento_De_Cobranca,
        Somente_Quando_Abono_Ou_Desconto_Negociado,
        Segundo_Documento_De_Cobranca,
        Somente_Quando_Plano_Bonificado_Ou_Sem_Cobranca
    }
}
