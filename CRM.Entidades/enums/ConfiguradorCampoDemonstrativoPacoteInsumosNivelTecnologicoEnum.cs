namespace CRM.Entidades.enums
{
    public enum ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum
    {
        Variedade,
        Opcional,
        SemPacoteTecnologico,
        NI,
        Inserir,
        SemPreenchimento
    }
}
