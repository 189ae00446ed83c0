namespace CRM.Entidades.entidades
{
    public class TabelaCodificacao
    {
        public string Codigo { get; set; }
        public long IDCodificacao { get; set; }
    }
}
