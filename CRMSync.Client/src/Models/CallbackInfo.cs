/*
 * Progress report with a message, an optional progress value, extra text and an optional
 * exception; every constructor argument defaults to null, so callers can name just the ones they
 * need.
 */
namespace CRMSync.Client.Models
{
    public class CallbackInfo
    {
        public string Mensagem { get; set; }
        public double? Progressao { get; set; }
        public string MensagemExtra { get; set; }
        public System.Exception Erro { get; set; }

        public CallbackInfo() { }
        public CallbackInfo(string mensagem = null, double? progressao = null, string mensagemExtra = null, System.Exception exception = null)
        {
            this.Mensagem = mensagem;
            this.Progressao = progressao;
            this.MensagemExtra = mensagemExtra;
            this.Erro = exception;
        }
    }
}
