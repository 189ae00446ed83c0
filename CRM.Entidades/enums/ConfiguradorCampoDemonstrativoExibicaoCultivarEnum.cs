namespace CRM.Entidades.enums
{
    public enum ConfiguradorCampoDemonstrativoExibicaoCultivarEnum
    {
        Obrigatorio,
        DesabilitaCultivar,
        HabilitaComPadraoDaVariedade,
        HabilitaDigitando
    }
}
