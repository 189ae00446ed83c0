using System;
using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Entry of an opportunity's timeline: history (ORIGEM is the operation), note (30) or activity
    /// (20), with the user who made it.
    /// </summary>
    public class LinhaDoTempoOportunidade
    {
        [Column("IDORIGEM")]
        public long? IDOrigem { get; set; }

        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }

        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }

        [Column("ORIGEM")]
        public int? Origem { get; set; }

        [Column("VALOR_ANTERIOR")]
        public string Valor_Anterior { get; set; }

        [Column("VALOR_ATUAL")]
        public string Valor_Atual { get; set; }

        [Column("USUARIO")]
        public string Usuario { get; set; }
    }
}
