using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Situation an opportunity can be in, as offered in the pick list.
    /// </summary>
    public class SituacaoOportunidade
    {
        [Ignore]
        public int idSituacaoOportunidade { get; set; }

        [Ignore]
        public string descricao { get; set; }
        public override string ToString() => descricao;
    }
}
