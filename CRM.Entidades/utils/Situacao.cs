namespace CRM.Entidades.utils
{
    /// <summary>
    /// Value of a SITUACAO column that marks a row active (1) or inactive (0).
    /// </summary>
    public enum Situacao
    {
        Inativo = 0,
        Ativo = 1
    }
}
