/*
 * Holds a partner's segmentation for one period: economic-potential and buying-behaviour profile
 * IDs with their texts, visits, business group and annual billing potential ID. The last five
 * properties carry no Column attribute, so only result columns with the same names or an
 * assignment fill them.
 */
using SQLite;


namespace com.pelnedex.crm.domain.segmentacao2
{
    public class Segmentacao2
    {
        [SQLite.Column("IDSEGMENTACAO2")]
        public long idsegmentacao2 { get; set; }

        [SQLite.Column("PERIODO")]
        public string periodo { get; set; }

        [SQLite.Column("IDPARCEIRO")]
        public long idparceiro { get; set; }

        [SQLite.Column("IDPERFILPOTENCIALECONOMICO")]
        public long idperfilpotencialeconomico { get; set; }

        [SQLite.Column("POTENCIALECONOMICO")]
        public string potencialeconomico { get; set; }

        [SQLite.Column("IDPERFILCOMPORTAMENTOCOMPRAS")]
        public long idperfilcomportamentocompras { get; set; }

        [SQLite.Column("COMPORTAMENTOCOMPRAS")]
        public string comportamentocompras { get; set; }

        [SQLite.Column("VISITAS")]
        public decimal visitas { get; set; }

        [SQLite.Column("IDGRUPOEMPRESARIAL")]
        public long idgrupoempresarial { get; set; }


        [SQLite.Column("IDPOTENCIALFATURAMENTOANUAL")]
        public long? idpotencialfaturamentoanual { get; set; }

        //auxiliar
        public string Nome_Parceiro { get; set; }

        //exclusivo do aplicativo
        public string Segmento { get; set; }
        public string Cor { get; set; }
        public string Potencial { get; set; }
        public string potencialcomportamentocompra { get; set; }

        /// <summary>
        /// Shows potencialcomportamentocompra, one of the unattributed properties, so the text is
        /// null until something fills it.
        /// </summary>
        public override string ToString()
        {
            return potencialcomportamentocompra;
        }
    }
}
