namespace CRM.Entidades.container
{
    public class DeHoraEmHoraTemperatura
    {
        public double Temperatura { get; set; }
        public string Hora { get; set; }
    }
}
