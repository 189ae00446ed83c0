namespace CRM.Entidades.enums
{
    public enum PVConfiguradorTipoDeNegociacaoCampoObservacao
    {
        ObservacaoPedido,
        InformacoesComplementaresNotaFiscal
    }
}
