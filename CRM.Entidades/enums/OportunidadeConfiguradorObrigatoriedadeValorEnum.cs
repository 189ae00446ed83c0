namespace CRM.Entidades.enums
{
    public enum OportunidadeConfiguradorObrigatoriedadeValorEnum
    {
        HabilitaValorOportunidade,
        Aparece_Em_Branco_E_Obrigatorio,
        Obrigatorio
    }
}
