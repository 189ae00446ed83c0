using SQLite;

namespace com.pelnedex.crm.domain.time
{
    /// <summary>
    /// Football team a partner supports.
    /// </summary>
    public class Time
    {
        [Column("IDTIME")]
        public long idTime { get; set; }

        [Column("NOMETIME")]
        public string nomeTime { get; set; }
        public override string ToString() => nomeTime;
    }
}
