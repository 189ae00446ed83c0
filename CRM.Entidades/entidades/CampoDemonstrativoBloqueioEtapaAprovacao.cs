/*
 * Maps a row of the CAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO table through data-annotation
 * attributes, holding a user id and the identifier at IDCAMPODEMONSTRATIVOBLOQUEIOETAPA alongside
 * two free-text columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO")]
    public class CampoDemonstrativoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO")]
        public long IDCampoDemonstrativoBloqueioEtapaAprovacao { get; set; }
        /// <summary>
        /// These string properties carry no length or required attribute, so the annotations set no
        /// limit on them and either may be null.
        /// </summary>
        [Column("DADOSCORRECAO")]
        public string DadosCorrecao { get; set; }
        [Column("IDCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
        public long? IDCampoDemonstrativoBloqueioEtapa { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("JUSTIFICATIVA")]
        public string Justificativa { get; set; }
    }
}
