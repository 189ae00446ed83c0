namespace CRM.Entidades.container
{
    public class DeHoraEmHoraChuva
    {
        public double Chuva { get; set; }
        public string Hora { get; set; }
    }
}
