namespace CRM.Entidades.entidades
{
    public class AvaliacaoDeMaquinaUsadaAplicada
    {
    }
}
