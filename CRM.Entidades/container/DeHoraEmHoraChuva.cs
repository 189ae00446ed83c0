namespace CRM.Entidades.container
{
    public class DeHoraEmHoraChuva
    {
        public decimal Chuva { get; set; }
        public string Hora { get; set; }
    }
}
