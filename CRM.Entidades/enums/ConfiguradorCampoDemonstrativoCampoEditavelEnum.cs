namespace CRM.Entidades.enums
{
    public enum ConfiguradorCampoDemonstrativoCampoEditavelEnum
    {
        Propriedade,
        Contato,
        Endereco,
        Cidade,
        Email,
        Telefone,
        Canal,
        TipoPlantio,
        ProdutoConcorrente
    }
}
