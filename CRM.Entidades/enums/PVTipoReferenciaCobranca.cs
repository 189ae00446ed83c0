namespace CRM.Entidades.enums
{
    public enum PVTipoReferenciaCobranca
    {
        Informar_Dados_Cheque,
        Informar_Dados_Cartao,
        Informar_Dados_Maquinario_Usado
    }
}
