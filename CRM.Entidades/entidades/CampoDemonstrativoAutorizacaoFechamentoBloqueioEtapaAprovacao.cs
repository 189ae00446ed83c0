/*
 * Maps a row of the CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO table through
 * data-annotation attributes, pairing the identifier at
 * IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA with a user id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO")]
    public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao : SyncEntity
    {
        /// <summary>
        /// The key is a non-nullable long, so a new instance holds 0 until assigned, while both
        /// other identifiers may stay null.
        /// </summary>
        [Key] [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO")]
        public long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao { get; set; }
        [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA")]
        public long? IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
