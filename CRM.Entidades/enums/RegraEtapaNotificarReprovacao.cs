namespace CRM.Entidades.enums
{
    public enum RegraEtapaNotificarReprovacao
    {
        ApenasTodos,
        ApenasCadastradopodePapelProcesso
    }
}
