namespace CRM.Entidades.enums
{
    public enum FluxoDeAtividadeOrigem
    {
        Ride
    }
}
