namespace CRM.Entidades.enums
{
    public enum TipoBuscaFormulador
    {
        cliente,
        cidade,
        Direta,
        DiretaPorParceiro
    }
}
