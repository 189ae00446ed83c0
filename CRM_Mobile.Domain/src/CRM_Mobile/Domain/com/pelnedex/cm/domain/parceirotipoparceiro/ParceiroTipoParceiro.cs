/*
 * Maps one row keyed by IDPARCEIROTIPOPARCEIRO that ties IDParceiro to IDTipoParceiro between two
 * dates, storing GrupoParceiro and TipoParceiro text beside their ids, plus three change flags
 * without a Column attribute.
 */
using SQLite;
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro
{
    public class ParceiroTipoParceiro
    {
        [PrimaryKey, Column("IDPARCEIROTIPOPARCEIRO")]
        public long IDParceiroTipoParceiro { get; set; }

        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [Column("IDTIPOPARCEIRO")]
        public long IDTipoParceiro { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }


        /// <summary>
        /// DataFimVigencia is nullable while DataInicioVigencia is not, so a row may have a start
        /// with no end.
        /// </summary>
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }

        /// <summary>
        /// IDGrupoParceiro is nullable, so a row can carry no group; the GRUPOPARCEIRO and
        /// TIPOPARCEIRO text columns are stored copies that this class does not keep in step with
        /// the ids.
        /// </summary>
        [Column("IDGRUPOPARCEIRO")]
        public long? IDGrupoParceiro { get; set; }

        [Column("GRUPOPARCEIRO")]
        public string GrupoParceiro { get; set; }

        [Column("TIPOPARCEIRO")]
        public string TipoParceiro { get; set; }

        public bool novo { get; set; }
        public bool alterado { get; set; }
        public bool excluido { get; set; }
    }
}
