namespace CRM.Entidades.enums
{
    public enum TabelaPrecoTipoFrete
    {
        Tonelada,
        NAO_CALCULADO,
        POR_UNIDADE,
        KmPorUf,
        KmXFilialEntrega,
        TonelPorVeiculoUfUf,
        Padrao,
        TipoVeiculoPorDistanciaMaisValorMinimo,
        TipoVeiculoDistanciaBonificacao,
        PorTonelada,
        FreteDistancia,
        Perimetro,
        Faixa_CEP,
        FreteAutonomo,
        Provedor,
        Agregado,
        EmbarcadorAgregado,
        TERRESTRE_PARAGUAI,
        TERRESTRE_INTERNACIONAL,
        OrigemDestino
    }
}
