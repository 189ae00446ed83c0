namespace CRM.Entidades.container
{
    public class DeHoraEmHoraUmidade
    {
        public string Hora { get; set; }
        public int Umidade { get; set; }
    }
}
