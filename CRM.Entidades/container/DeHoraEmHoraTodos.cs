namespace CRM.Entidades.container
{
    public class DeHoraEmHoraTodos
    {
        public string Hora { get; set; }
        public string Temperatura { get; set; }
        public string Chuva { get; set; }
        public string Vento { get; set; }
        public string Umidade { get; set; }
    }
}
