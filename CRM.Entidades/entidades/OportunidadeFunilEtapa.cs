namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A stage of a sales funnel as the funnel queries read it (OPORTUNIDADE_FUNIL_ETAPA), with
    /// the number of open opportunities in it where the query counts them (COUNT_OP).
    /// </summary>
    public class OportunidadeFunilEtapa
    {
        public long idoportunidade_funil_etapa { get; set; }
        public long IDOportunidadeFunil { get; set; }
        public string Nome { get; set; }
        public int? Ordem { get; set; }
        public long Count_Op { get; set; }
    }
}
