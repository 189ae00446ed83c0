namespace CRM.Entidades.entidades
{
    public class ItemDCTimeLine
    {
        public string Descricao { get; set; }
        public enum TipoItemTimeLine
        {
            Separador,
            Paragrafo
        }
    }
}
