/*
 * Maps a commission position for a partner and user on one date, with three separate nullable
 * amounts (simulated, forecast and confirmed) and an ERP key; idPosicaoDiariaComissao is the
 * primary key.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.acompanhamentocomissoes
{
	public class PosicaoDiaria
	{
        [PrimaryKey]
        [Column("IDPOSICAODIARIACOMISSAO")]
        public long idPosicaoDiariaComissao { get; set; }

        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }

        [Column("USUARIO")]
        public string usuario { get; set; }

        [Column("DATA")]
        public DateTime data { get; set; }

        /// <summary>
        /// Nullable like the two amounts below, so each stage can be absent while the others are
        /// set.
        /// </summary>
        [Column("VALORCOMISSAOSIMULADA")]
        public decimal? valorComissaosimulada { get; set; }

        [Column("VALORCOMISSAOPREVISTA")]
        public decimal? valorComissaoPrevista { get; set; }

        [Column("VALORCOMISSAOCONFIRMADA")]
        public decimal? valorComissaoConfirmada { get; set; }

        [Column("CHAVEERP")]
        public string chaveErp { get; set; }	}
}
