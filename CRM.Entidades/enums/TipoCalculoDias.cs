namespace CRM.Entidades.enums
{
    public enum TipoCalculoDias
    {
        DATA_EMISSAO_DIAS_FIXADOS,
        DiasPorData,
        DataFixa,
        DiasAPartirDaDataBase,
        SomaInicioDoMes,
        InicioParaUltimoDiaDoMes
    }
}
