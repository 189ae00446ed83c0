/*
 * Maps one producer summary row through sqlite-net Column attributes. Most counters and areas are
 * nullable decimals, so a NULL column stays null instead of 0. The summary also carries
 * pending-questionnaire and sanitary-control flags and the dates of the last service and agenda.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.produtor
{
    public class Produtor
    {
        [Column("IDPARCEIRO")]
        public long idparceiro { get; set; }

        [Column("PRODUTOR")]
        public string nome { get; set; }

        /// <summary>
        /// Non-nullable, so a missing value surfaces as DateTime.MinValue rather than null; compare
        /// against it before use.
        /// </summary>
        [Column("DATAVENCIMENTOPARCEIRO")]
        public DateTime dataVencimentoParceiro { get; set; }

        [Column("SERVICOS")]
        public decimal? servicos { get; set; }

        [Column("CULTIVAVEL")]
        public decimal? cultivavel { get; set; }

        [Column("AREA_PLANO")]
        public decimal? area_plano { get; set; }

        [Column("PRODUCAO_PLANO")]
        public decimal? producao_plano { get; set; }

        [Column("AREA_PLANTIO")]
        public decimal? area_plantio { get; set; }

        [Column("OCORRENCIAS")]
        public decimal? ocorrencias { get; set; }

        [Column("VISTORIAS")]
        public decimal? vistorias { get; set; }

        [Column("QUESTIONARIOS")]
        public decimal? questionarios { get; set; }

        /// <summary>
        /// Filled from column PRODUTIV_ATUAL even though the property name differs, so renaming
        /// either side breaks the mapping.
        /// </summary>
        [Column("PRODUTIV_ATUAL")]
        public decimal? producao_atual { get; set; }

        [Column("COLHEITA")]
        public decimal? colheita { get; set; }

        [Column("QUESTIONARIO_PENDENTE")]
        public bool questionario_pendente { get; set; }

        [Column("CONTROLESANITARIO")]
        public decimal? controleSanitario { get; set; }

        [Column("CONTROLESANITARIO_PENDENTE")]
        public bool controleSanitario_pendente { get; set; }

        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long? idVistoriaRebanhoLeiteiro { get; set; }

        [Column("REBANHO")]
        public decimal? rebanho { get; set; }

        [Column("REBANHO_QUANTNECESSARIA")]
        public decimal? rebanho_quantNecessaria { get; set; }

        [Column("PASTAGEM")]
        public decimal? pastagem { get; set; }

        [Column("AREA_PASTAGEM")]
        public decimal? area_pastagem { get; set; }

        /// <summary>
        /// The time of the last service is kept separately as text in horaUltimoAtendimento, so
        /// both must be combined to get a full moment.
        /// </summary>
        [Column("ULTIMOATENDIMENTO")]
        public DateTime? dataUltimoAtendimento { get; set; }

        [Column("HORAULTIMOATENDIMENTO")]
        public string horaUltimoAtendimento { get; set; }

        [Column("ULTIMAAGENDA")]
        public DateTime? dataUltimaAgenda { get; set; }

        /// <summary>
        /// Nullable, so a producer with no service yet has no id here; check HasValue before using
        /// it.
        /// </summary>
        [Column("IDATENDIMENTO")]
        public long? idatendimento { get; set; }
    }
}
