using System;
using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Note written on an opportunity.
    /// </summary>
    public class Oportunidade_Nota
    {
        [PrimaryKey, Column("IDOPORTUNIDADE_NOTA")]
        public long IDOportunidade_Nota { get; set; }

        [Column("IDOPORTUNIDADE")]
        public long? IDOportunidade { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }

        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }

        [Column("USUARIO")]
        public string Usuario { get; set; }
    }
}
