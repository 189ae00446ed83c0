/*
 * Mapped sketch grid settings: rotation, X and Y offsets, height and width. Each is nullable, so
 * an unset value stays null instead of 0.
 */
using SQLite;

namespace com.pelnedex.crm.domain.croquigrade {
    public class CroquiGrade {

        [Column("IDCROQUIGRADE")]
        public long idCroquiGrade { get; set; }
        [Column("ROTACAO")]
        public double? rotacao { get; set; }
        [Column("DESLOCAMENTOGRADEX")]
        public int? deslocamentoGradeX { get; set; }
        [Column("DESLOCAMENTOGRADEY")]
        public int? deslocamentoGradeY { get; set; }
        [Column("ALTURA")]
        public int? altura { get; set; }
        [Column("LARGURA")]
        public int? largura { get; set; }

    }
}
