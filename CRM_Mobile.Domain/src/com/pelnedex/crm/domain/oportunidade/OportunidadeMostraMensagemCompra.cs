using System;
using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// A lost opportunity whose customer means to buy later: when it was lost and in how many
    /// months to remind.
    /// </summary>
    public class OportunidadeMostraMensagemCompra
    {
        [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }

        [Column("DATAOPORTUNIDADEPERDIDA")]
        public DateTime? DataOportunidadePerdida { get; set; }

        [Column("TEMPOMES")]
        public int TempoMes { get; set; }
    }
}
