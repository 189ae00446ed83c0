namespace CRM.Entidades.enums
{
    public enum UTILIZAR_CENTRO_DISTRIBUICAO
    {
        Sim,
        SimApenasParaCompraCasada,
        Nao,
        NaoUtilizar,
        HABILITA_SUGERE_CENTRO_DIST,
        HABILITA_SUGERE_FILIAL_MOVIMENTO,
        DESABILITA_FILTRO
    }
}
