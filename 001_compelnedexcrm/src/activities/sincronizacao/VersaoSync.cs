namespace com.pelnedex.crm.activities.sincronizacao
{
    /// <summary>A sync protocol the sync screen offers (1 the first protocol, 2 the new sync), shown by its description.</summary>
    public class VersaoSync
    {
        public long idVersaoSync { get; set; }
        public string descricao { get; set; }

        public override string ToString() => descricao;
    }
}
