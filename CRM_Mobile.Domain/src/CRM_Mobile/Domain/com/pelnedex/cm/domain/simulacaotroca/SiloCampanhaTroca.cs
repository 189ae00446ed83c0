/*
 * Maps the link of a silo to a CampanhaTroca for a period whose start is required and whose end
 * may be null. ToString shows Descricao.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca
{
    public class SiloCampanhaTroca
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("idsilocampanhatroca")]
        public long IDSiloCampanhaTroca { get; set; } = -1;

        [SQLite.Column("idcampanhatroca")]
        public long IDCampanhaTroca { get; set; }

        [SQLite.Column("idsilo")]
        public long IDSilo { get; set; }

        [SQLite.Column("datainiciovigencia")]
        public DateTime DataInicioVigencia { get; set; }

        [SQLite.Column("datafimvigencia")]
        public DateTime? DataFimVigencia { get; set; }

        [SQLite.Column("descricao")]
        public string Descricao { get; set; }

        public override string ToString()
        {
            return Descricao;
        }

        /// <summary>
        /// Silo has no Column attribute, so sqlite-net maps it under the property name.
        /// </summary>
        public string Silo { get; set; }
    }
}
