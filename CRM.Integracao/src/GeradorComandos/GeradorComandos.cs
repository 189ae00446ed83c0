namespace CRM.Integracao.GeradorComandos
{
    /// <summary>
    /// The commands of the socket packages (&lt;Command&gt; holds the command's number).
    /// </summary>
    public class GeradorComandos
    {
        public enum Comando
        {
            PING
        }
    }
}
