namespace CRM.Entidades.container
{
    public class DeHoraEmHoraVento
    {
        public double Velocidade { get; set; }
        public string Direcao { get; set; }
        public string Hora { get; set; }
    }
}
