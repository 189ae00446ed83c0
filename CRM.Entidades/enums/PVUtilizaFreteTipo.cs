namespace CRM.Entidades.enums
{
    public enum PVUtilizaFreteTipo
    {
        SempreCalcula,
        ConcentraFrete,
        UNITARIO,
        UtilizaFrete,
        Produto,
        NaoExibir,
        Automatico,
        IncluirValor,
        UtilizaFreteGeral,
        Embutir,
        AdicionarAoValorTotalDaNota,
        ObrigatorioDefinirServicoDeTerceiros,
        ObrigatorioDefinirPorDentro
    }
}
