namespace CRM.Entidades.enums
{
    public enum PVTipoAplicacaoDocCobranca
    {
        PedidoParcela,
        PORPARCELA,
        Espelho,
        POR_ENTRADA_DE_PARCELA,
        Nao_aplicar,
        IniciarUtilizandoDocCobrancaPadrao,
        UtilizarDocCobrancaPadrao,
        Cobranca,
        Se_informado,
        Se_obrigatorio,
        Se_obrigatorio_com_abono_negociado_ou_desconto_negociado,
        Se_obrigatorio_mais_um_por_percentual_tabela_de_preco_calculado
    }
}
