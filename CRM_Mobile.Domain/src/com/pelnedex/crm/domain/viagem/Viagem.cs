using System;
using SQLite;
using System.Collections.Generic;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.adiantamentoviagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.tipopavimentacao;

namespace com.pelnedex.crm.domain.viagem
{
    /// <summary>
    /// Trip of a user: departure and arrival (date, km, position), vehicle and the approval flags of
    /// a trip request.
    /// </summary>
    public class Viagem
    {
        [PrimaryKey, Column("IDVIAGEM")]
        public long? idViagem { get; set; }

        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }

        [Column("IDTIPODEVIAGEM")]
        public long? idTipoViagem { get; set; }

        [Column("IDVEICULO")]
        public long? idVeiculo { get; set; }

        [Column("VEICULO_PLACA")]
        public string veiculo_placa { get; set; }

        [Column("DATASAIDA")]
        public DateTime? dataSaida { get; set; }

        [Column("HORASAIDA")]
        public string horaSaida { get; set; }

        [Column("DATACHEGADA")]
        public DateTime? dataChegada { get; set; }

        [Column("HORACHEGADA")]
        public string horaChegada { get; set; }

        [Column("KMSAIDA")]
        public decimal? kmSaida { get; set; }

        [Column("KMCHEGADA")]
        public decimal? kmChegada { get; set; }

        [Column("KMTOTAL")]
        public decimal? kmTotal { get; set; }

        [Column("ORIGEM")]
        public string origem { get; set; }

        [Column("DESTINO")]
        public string destino { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("VALOR")]
        public decimal? valor { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Column("LATITUDE")]
        public string latitude { get; set; }

        [Column("LONGITUDE")]
        public string longitude { get; set; }

        [Column("LATITUDESAIDA")]
        public string latitudeSaida { get; set; }

        [Column("LONGITUDESAIDA")]
        public string longitudeSaida { get; set; }

        [Column("LATITUDECHEGADA")]
        public string latitudeChegada { get; set; }

        [Column("LONGITUDECHEGADA")]
        public string longitudeChegada { get; set; }

        [Column("IDJUSTIFICATIVA")]
        public long? idJustificativa { get; set; }

        [Column("IDPARCEIROAPROVADOR")]
        public long? idParceiroAprovador { get; set; }

        [Column("IDUSUARIOVIAGEM")]
        public long idUsuarioViagem { get; set; }

        [Column("IDVIAGEMREQUISICAO")]
        public long? idViagemRequisicao { get; set; }

        [Column("REQUISICAO")]
        public bool requisicao { get; set; }

        [Column("REQUISICAOFECHADA")]
        public bool requisicaoFechada { get; set; }

        [Column("REQUISICAOCANCELADA")]
        public bool requisicaoCancelada { get; set; }

        [Column("REQUISICAOUTILIZADA")]
        public bool requisicaoUtilizada { get; set; }

        [Column("APROVADA")]
        public bool aprovada { get; set; }

        [Column("REPROVADA")]
        public bool reprovada { get; set; }

        [Column("SINCRONIZADA")]
        public bool sincronizada { get; set; }

        [Ignore]
        public bool novo { get; set; }

        [Ignore]
        public bool excluido { get; set; }
            /// <summary>
        /// The trip's type collects route points (the distance is recomputed from them).
        /// </summary>
        [Column("COLETAPONTO")]
        public bool coletaPonto { get; set; }

        /// <summary>
        /// The trip may still be changed (not closed for approval): true as read, the trip screen
        /// sets it false where it locks the trip (no query reads it).
        /// </summary>
        [Ignore]
        public bool permitirAlteracao { get; set; } = true;

        // The trip's children kept in memory while it is edited, saved with it.
        [Ignore]
        public List<DespesaViagem> listDespesaViagem { get; set; }

        /// <summary>
        /// Screen state of the trip: whether its expenses and their attachments were checked, and
        /// whether it changed since it was loaded.
        /// </summary>
        [Ignore]
        public bool validouDespesa { get; set; }

        [Ignore]
        public bool validouAnexo { get; set; }

        [Ignore]
        public bool alterado { get; set; }

        /// <summary>
        /// Whether the approver answered the trip's justification.
        /// </summary>
        [Column("RESPONDIDO")]
        public bool Respondido { get; set; }

        /// <summary>
        /// Text the trip is listed by (date - value - origin -> destination).
        /// </summary>
        [Ignore]
        public string Descricao_Apresentacao { get; set; }

        [Column("IDTABELAKMVIAGEM")]
        public long? idTabelaKmViagem { get; set; }

        /// <summary>
        /// Where the device was when the trip was saved.
        /// </summary>
        [Ignore]
        public geocoordinatecrm.GeoCoordinateCrm coordenadas { get; set; }

        /// <summary>
        /// Name of the user who travels.
        /// </summary>
        [Column("USUARIOVIAGEM")]
        public string UsuarioViagem { get; set; }

        /// <summary>
        /// The trip's expenses summed by type, as the summary screen lists them.
        /// </summary>
        [Ignore]
        public List<DespesaViagem> listResumoDespesaViagem { get; set; }

        [Ignore]
        public List<AdiantamentoViagem> listAdiantamentoViagem { get; set; }

        [Ignore]
        public List<Atendimento> listAtendimento { get; set; }

        [Ignore]
        public List<Atendimento> listAtendimentoViagem { get; set; }

        [Ignore]
        public List<TipoPavimentacao> listTipoPavimentacao { get; set; }
        public override string ToString() => Descricao_Apresentacao;
    }
}
