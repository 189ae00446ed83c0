
/*
 * Holds two sets of MateriaSeca, ProteinaBruta and NutDigTotais figures, one for Manutencao and
 * one for ProdLeite, as a sqlite-net row with no primary key attribute.
 */
namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class ConsumoRebanhoLeiteiro
    {        
        /// <summary>
        /// Mapped but not marked as a primary key, and it defaults to 0 rather than the -1 used by
        /// the keyed entities.
        /// </summary>
        [SQLite.Column("IDCONSUMOREBANHOLEITEIRO")]
        public long IDConsumoRebanhoLeiteiro { get; set; }
        [SQLite.Column("CODIGO")]
        public decimal Codigo { get; set; }
        [SQLite.Column("MANUTENCAOMATERIASECA")]
        public decimal ManutencaoMateriaSeca { get; set; }
        [SQLite.Column("MANUTENCAOPROTEINABRUTA")]
        public decimal ManutencaoProteinaBruta { get; set; }
        [SQLite.Column("MANUTENCAONUTDIGTOTAIS")]
        public decimal ManutencaoNutDigTotais { get; set; }
        [SQLite.Column("PRODLEITEMATERIASECA")]
        public decimal ProdLeiteMateriaSeca { get; set; }
        [SQLite.Column("PRODLEITEPROTEINABRUTA")]
        public decimal ProdLeiteProteinaBruta { get; set; }
        [SQLite.Column("PRODLEITENUTDIGTOTAIS")]
        public decimal ProdLeiteNutDigTotais { get; set; }
        /// <summary>
        /// A nullable bool, so a row can leave this flag unset as well as true or false.
        /// </summary>
        [SQLite.Column("CONTROLECONSUMONECESSIDADE")]
        public bool? controleConsumoNecessidade { get; set; }
    }
}
