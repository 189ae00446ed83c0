namespace CRM.Entidades.container
{
    public class DeHoraEmHoraTemperatura
    {
        public decimal Temperatura { get; set; }
        public string Hora { get; set; }
    }
}
