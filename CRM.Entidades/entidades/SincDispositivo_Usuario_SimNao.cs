namespace CRM.Entidades.entidades
{
    public enum SincDispositivo_Usuario_SimNao
    {
        Nao = 0,
        Sim = 1
    }
}
