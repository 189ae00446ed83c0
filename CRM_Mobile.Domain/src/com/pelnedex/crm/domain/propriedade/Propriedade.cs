/*
 * Maps a property row through sqlite-net Column attributes and adds in-memory data that has no
 * column. That data is a distance from the current location, a changed flag and a GrupoUsina
 * reference. Coordinates are strings, so any distance calculation must parse them first.
 * PosseArendamento pairs two sequence ids in a separate row shape.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.usina;
using SQLite;

namespace com.pelnedex.crm.domain.propriedade
{
    public class Propriedade
    {
        [Column("IDPROPRIEDADE")]
        public long idPropriedade { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("AREATOTAL")]
        public decimal? areaTotal { get; set; }

        [Column("CIDADE_DESCRICAO")]
        public string cidade_descricao { get; set; }

        [Column("UMA_SIGLA")]
        public string uma_sigla { get; set; }

        [Column("VI_AREACULTIVAVEL")]
        public decimal? vi_areaCultivavel { get; set; }

        [Column("VI_AREA")]
        public decimal? vi_area { get; set; }

        /// <summary>
        /// The vi_ prefixed values are nullable, so a property row may lack them entirely; check
        /// each before use.
        /// </summary>
        [Column("VI_IDPARCEIRO")]
        public long? vi_idParceiro { get; set; }

        [Column("PARCEIRO_NOME")]
        public string parceiro_nome { get; set; }

        [Column("VI_IDLOCAL")]
        public long? vi_idLocal { get; set; }

        [Column("VI_IDVINCULOIMOBILIARIO")]
        public long? vi_idVinculoImobiliario { get; set; }

        [Column("IDCIDADE")]
        public long idCidade { get; set; }

        [Column("DISTANCIAFILIAL")]
        public decimal? distanciaFilial { get; set; }

        [Column("VI_ARRENDAMENTO")]
        public string vi_arrendamento { get; set; }

        [Column("IDUNIDADEFEDERATIVA")]
        public long? idUnidadeFederativa { get; set; }

        /// <summary>
        /// Latitude, longitude and altitude are text and must be parsed before any arithmetic, such
        /// as computing distanciaDoLocalAtual.
        /// </summary>
        [Column("LATITUDE")]
        public string latitude { get; set; }

        [Column("LONGITUDE")]
        public string longitude { get; set; }

        [Column("ALTITUDE")]
        public string altitude { get; set; }

        /// <summary>
        /// Has no Column attribute and starts null until some code assigns a value.
        /// </summary>
        public double? distanciaDoLocalAtual { get; set; }

        /// <summary>
        /// Has no Column attribute; it starts false and changes only when code sets it.
        /// </summary>
        public bool alterado { get; set; }

        [Column("CROQUI")]
        public bool croqui { get; set; }

        [Column("IDRESERVATORIO")]
        public long? idReservatorio { get; set; }

        [Column("RESTRITO")]
        public decimal? restrito { get; set; }

        [Column("REBANHOPOTENCIAL")]
        public decimal? rebanhopotecial { get; set; }

        [Column("IDPOSSE")]
        public decimal? IDPosse { get; set; }

        [Column("LOCALDESCRICAO")]
        public string LocalDescricao { get; set; }

        [Column("LOCAL_ENDERECO")]
        public string LocalEndereco { get; set; }

        [Column("CAR")]
        public string CAR { get; set; }

        /// <summary>
        /// Object reference, not a column value; it stays null until assigned.
        /// </summary>
        public GrupoUsina grupoUsina { get; set; }

        /// <summary>
        /// Lets lists and pickers show the property by its description; returns null when descricao
        /// was never filled.
        /// </summary>
        public override string ToString()
        {
            return descricao;
        }
     
    }

    public class PosseArendamento
    {
        [Column("IDPOSSESEQ")]
        public long idPosseSeq { get; set; }
        /// <summary>
        /// Filled from column IDARRENDAMENTOSEQ; the property spelling differs, and the attribute
        /// decides the mapping.
        /// </summary>
        [Column("IDARRENDAMENTOSEQ")]
        public long idArredamentoSeq { get; set; }
    }
}
