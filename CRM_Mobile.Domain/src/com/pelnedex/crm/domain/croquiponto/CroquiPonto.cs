/*
 * Mapped point of a sketch, keyed by idCroqui. It carries ids for the many point kinds it may
 * belong to, its coordinates as text, an order, a start flag, and a type and value pair.
 * idCroquiPontoUnico, tableCroqui, tableCroquiPonto and the three state flags have no Column
 * attribute and are set by callers.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.croquiponto {
    public class CroquiPonto {

        [PrimaryKey, Column("IDCROQUI")]
        public long idCroqui { get; set; }
        /// <summary>
        /// No Column attribute, unlike the other ids.
        /// </summary>
        public long idCroquiPontoUnico { get; set; }
        [Column("IDCROQUIACESSOPONTO")]
        public long idCroquiAcessoPonto { get; set; }
        [Column("IDCROQUIPONTO")]
        public long idCroquiPonto { get; set; }
        [Column("IDCROQUIAREAPONTO")]
        public long idCroquiAreaPonto { get; set; }
        [Column("IDOCORRENCIAIDENTIFICADAPONTO")]
        public long idOcorrenciaIdentificadaPonto { get; set; }
        [Column("IDOCORRENCIAIDENTIFICADA")]
        public long idOcorrenciaIdentificada { get; set; }
        [Column("IDTALHAOFISICOCROQUIPONTO")]
        public long IDTalhaoFisicoCroquiPonto { get; set; }
        [Column("IDCROQUIAREAREGIAOPONTO")]
        public long idCroquiAreaRegiaoPonto { get; set; }
        [Column("CROQUIAREAPONTO")]
        public decimal croquiAreaPonto { get; set; }
        /// <summary>
        /// Coordinates are strings, so callers must parse them; CroquiAreaPontoCentral writes them
        /// with a dot as the decimal separator.
        /// </summary>
        [Column("LATITUDE")]
        public string latitude { get; set; }
        [Column("LONGITUDE")]
        public string longitude { get; set; }
        [Column("ALTITUDE")]
        public string altitude { get; set; }
        /// <summary>
        /// ordem is a decimal and pontoInicio a separate flag; nothing here checks that the start
        /// point has the lowest order.
        /// </summary>
        [Column("ORDEM")]
        public decimal ordem { get; set; }
        [Column("PONTOINICIO")]
        public bool pontoInicio { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("IDPROPRIEDADEPONTO")]
        public long idPropriedadePonto { get; set; }
        [Column("IDTALHAOPONTO")]
        public long idTalhaoPonto { get; set; }
        [Column("IDPROPRIEDADE")]
        public long idPropriedade { get; set; }
        [Column("TYPE")]
        public string type { get; set; }
        [Column("VALOR")]
        public string valor { get; set; }
        /// <summary>
        /// Plain strings with no column; this class does nothing with them.
        /// </summary>
        public String tableCroqui { get; set; }
        public String tableCroquiPonto { get; set; }
        /// <summary>
        /// Stored in the IDTALHAO column despite the property name, because the attribute decides
        /// the column.
        /// </summary>
        [Column("IDTALHAO")]
        public long? idPlanoPlantio { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }

        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }

    }
}
